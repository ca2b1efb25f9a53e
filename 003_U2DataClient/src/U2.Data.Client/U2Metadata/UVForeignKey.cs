/*
 * Builds foreign key metadata for UniVerse tables as lists of U2ForeignKey rows. The short
 * GetForeignKeys overloads pick a schema and hand off to GetForeignKeysInternal2. That method
 * pairs SQL table entries from UVRoot.GetU2SQLTAB with the key columns of their base file, and
 * asks the server through GetForeignKeysInternal when that pairing yields nothing. The
 * seven-argument overload calls the server procedure directly in MDM mode. Otherwise it tries the
 * server on versions that pass the check, then derives rows by matching the primary key columns of
 * the two tables. Server results are held in a static cache keyed by connection and arguments, and
 * a lock on that cache guards it.
 */
using System;
using System.Collections.Generic;  
using System.Linq;
using U2.Data.Client;

namespace U2.Data.Client.U2Metadata
{
	using U2.Data.Client.Common;

	/// <summary>
	/// Provides methods for getting metadata about tables in an UniVerse database.
	/// </summary>
	internal class UVForeignKey: UVPrimaryKeyAbstract
	{

		/// <summary>
		/// Returns schema information for the foreign keys and primary keys.
		/// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object for the connection to UV server.</param>
		/// <param name="pFKTableName">The name of the foreign key table to return primary key information for.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ForeignKey&gt;"/> object 
		/// that contains metadata about the foreign keys and primary keys.</returns>
		public List<U2ForeignKey> GetForeignKeys(U2Connection pCon, string pFKTableName)
		{
			// Empty when the connection lists no schema; GetForeignKeysInternal2 then looks the
			// tables up under ".".
			string schemaName=string.Empty;
			// Only the first schema in the connection's collection is used; any later ones are
			// ignored.
			if(pCon.SchemaCollection!=null && pCon.SchemaCollection.Count>0)
			{
					schemaName= pCon.SchemaCollection[0];
			}
			return GetForeignKeysInternal2(pCon, schemaName, pFKTableName);
		}

		/// <summary>
		/// Returns schema information about the foreign keys and primary keys.
		/// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object for the connection to UV server.</param>
		/// <param name="pSchema">The schema of the foreign key table.</param>
		/// <param name="pFKTableName">The name of the foreign key table to return primary key information for.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ForeignKey&gt;"/> object 
		/// that contains metadata about the foreign keys and primary keys.</returns>
		public List<U2ForeignKey> GetForeignKeys(U2Connection pCon, string pSchema, string pFKTableName)
		{
		   return GetForeignKeysInternal2(pCon, pSchema,pFKTableName);
		}

		/// <summary>
		/// Returns the schema information for the foreign keys and primary keys.
		/// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object for the connection to UV server.</param>
		/// <param name="pPKCatalog">The catalog of the primary key table.</param>
		/// <param name="pPKSchema">The schema of the primary key table.</param>
		/// <param name="pPKTableName">The name of the primary key table to return a foreign key and primary key information for.</param>
		/// <param name="pFKCatalog">The catalog of the foreign key table.</param>
		/// <param name="pFKSchema">The schema of the foreign key table.</param>
		/// <param name="pFKTableName">The name of the foreign key table to return primary key information for.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ForeignKey&gt;"/> object 
		/// that contains metadata about the foreign keys and primary keys.</returns>
		public List<U2ForeignKey> GetForeignKeys(U2Connection pCon, string pPKCatalog, string pPKSchema, string pPKTableName, string pFKCatalog, string pFKSchema, string pFKTableName)
		{

			// Starts empty; each path below returns this list, a replacement from the server or
			// CreateForeignKeyTable, or a list holding one placeholder row.
			List<U2ForeignKey> lresults = new List<U2ForeignKey>();
			try
			{
				using (U2Command cmd = pCon.CreateCommand())
				{
					if (pCon == null) throw new ArgumentNullException("U2Connection in null.");
					if (!pCon.IsOpen) throw new Exception("U2Connection is not open");

					// The connection's MDM flag chooses between calling the server procedure and
					// the local rules in the else branch.
					bool bUseMDM = pCon._connSettings._bIsUseMDM;

					string lCallProc = string.Empty;
					if (bUseMDM)
					{
						lCallProc = CallMDMSubr(pPKSchema, pPKTableName, pFKSchema, pFKTableName,cmd, lCallProc);
					}
					else
					{
						// A table compared with itself gets one placeholder row instead of key
						// pairs; the string comparison is ordinal and case-sensitive.
						if (pPKTableName == pFKTableName)
						{
							EmptyForeignKeyTable(lresults);
							return lresults;
						}
						// The server is asked only when the version check passes; a null (failed)
						// or empty answer falls through to the derivation below.
						if(IsForeignKeySupported(pCon))
						{
							lresults = GetForeignKeysInternal(pCon, pPKCatalog, pPKSchema, pPKTableName, pFKCatalog, pFKSchema, pFKTableName);
							if (lresults != null && lresults.Count > 0)
								return lresults;
						}
						// The primary table's key column names become the match list that
						// CreateForeignKeyTable checks the foreign keys against.
						List<U2PrimaryKey> lPrimaryKeys = GetPrimaryKeysInternal(pCon, pPKSchema, pPKTableName);
						List<string> lColList = (from pdr in lPrimaryKeys.OfType<U2PrimaryKey>() select pdr.Name).ToList();

						List<U2PrimaryKey> lFKKeys = GetPrimaryKeysInternal(pCon, pFKSchema, pFKTableName);
						int lFKCount = lFKKeys.Count;
						int lPKCount = lPrimaryKeys.Count;
						// Rows are derived only when the foreign table has other than exactly one
						// key column and the primary table has at most one. Example: primary keys
						// [ID] and foreign keys [ORDNO, ID] give counts 1 and 2, so
						// CreateForeignKeyTable emits one row for ID. A foreign table with the
						// single key [ID] gets the placeholder row instead.
						if ((lFKCount == 1) || (lPKCount > 1))
						{
							EmptyForeignKeyTable(lresults);
						}
						else
						{
							lresults = CreateForeignKeyTable(pCon, pPKTableName, lColList, lFKKeys);
						}
					}
				}
			}
			catch (Exception x)
			{
				// Traces the message and stack at error level, then rethrows so the caller still
				// sees the failure.
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), x.Message + x.StackTrace);
				throw x;
			}
			return lresults;
		}

		/// <summary>
		/// Returns a table of foreign key and primary key column names and metadata.
		/// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> that connects to UV server.</param>
		/// <param name="pSchema">The schema of the foreign key table.</param>
        /// <param name="pFKTableName">The name of the foreign key table.</param>
        /// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2ForeignKey&gt;"/> object that contains data about columns and metadata.</returns>
		public List<U2ForeignKey> GetForeignKeysInternal2(U2Connection pCon, string pSchema, string pFKTableName)
		{

				List<U2ForeignKey> lresults = new List<U2ForeignKey>();
				var lTempSchema = pSchema;
				// "UVACCT" and a null or empty schema are both looked up as "."; the rows built
				// below still carry the caller's pSchema.
				if(lTempSchema == "UVACCT" || string.IsNullOrEmpty(lTempSchema))
				{
					lTempSchema = ".";
				}
				// SQL table entries whose TableName differs from their BaseFileName are the
				// candidates for foreign keys.
				List<U2SQLTAB>U2SQLTAB = UVRoot.GetU2SQLTAB(pCon, lTempSchema);
				UVPrimaryKey up = new UVPrimaryKey();
				// Key columns are read for pFKTableName only, so the join keeps only entries whose
				// base file equals a key row's Table.
				List<U2PrimaryKey> lPrimaryKeys = up.GetPrimaryKeys(pCon, lTempSchema, pFKTableName);
				// Each matched pair yields one row per key column, with the base file as the
				// primary table and the SQL table name as the foreign table. Example: an entry
				// with TableName ORDERS_V and BaseFileName ORDERS, joined to key column ID with
				// ordinal 1, gives PK ORDERS.ID, FK ORDERS_V.ID and KeySeq 1.
				var lresultObj = from q1 in U2SQLTAB
								 join q2 in lPrimaryKeys on q1.BaseFileName equals q2.Table
								 where q1.TableName != q1.BaseFileName
								 select new { PKTable = q1.BaseFileName, FKTable = q1.TableName, ColumnName = q2.Name, KEY_SEQ = q2.Ordinal, PK_NAME = q2.PrimaryKeyName };

				foreach (var item in lresultObj)
				{
					U2ForeignKey pRow = new U2ForeignKey();
					pRow.PrimaryCatalog = string.Empty; pRow.PrimarySchema = pSchema;
					pRow.PrimaryTableName = item.PKTable;
					pRow.PrimaryColumnName = item.ColumnName;
					pRow.PrimaryKeyName = item.PK_NAME;
					pRow.ForeignCatalog = string.Empty; pRow.ForeignSchema = pSchema;
					pRow.ForeignTableName = item.FKTable;
					// Both sides use the same column name, since the derived table shares the key
					// of its base file.
					pRow.ForeignColumnName = item.ColumnName;
					pRow.KeySeq = Convert.ToInt16(item.KEY_SEQ);
					// The update, delete and deferrability rules are fixed at 1 here rather than
					// read from the server, and the foreign key name reuses the primary key name.
					pRow.UPDATE_RULE = 1;
					pRow.DELETE_RULE = 1;
					pRow.ForeignKeyName = item.PK_NAME;
					pRow.DEFERRABILITY = 1;
					lresults.Add(pRow);
				}

				// The fallback asks the server with every argument empty; a null answer, which
				// marks a failed call, leaves the empty list in place.
				if(lresults.Count == 0)
				{
					List<U2ForeignKey> lresult1 = GetForeignKeysInternal(pCon, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
					if(lresult1 != null)
					{
						lresults = lresult1;
					}
				}
	
			return lresults;
		}

		/// <summary>
		/// Runs the server procedure *HS.FOREIGNKEY for both tables and maps each row into a
		/// U2ForeignKey. It returns null when no row came back and on any error; errors are traced
		/// rather than thrown, so callers test for null.
		/// </summary>
		public List<U2ForeignKey> GetForeignKeysInternal(U2Connection pCon, string pPKCatalog, string pPKSchema, string pPKTableName, string pFKCatalog, string pFKSchema, string pFKTableName)
		{
			// Locking the static cache serializes every call across all instances, including the
			// server round trip.
			lock (m_CacheForeignKey)
			{
			UniTrace.EnterIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "UVForeignKey:GetForeignKeysInternal");
        
			List<U2ForeignKey> lresults = null;
			// The key joins the connection wrapper text with all six arguments, so the same tables
			// on another connection get their own entry.
			string cacheKey = pCon._dbcWrapper._mUciConnectionWrapper.ToString() + pPKCatalog + pPKSchema + pPKTableName + pFKCatalog + pFKSchema + pFKTableName;

			// A hit returns the cached list object itself, not a copy.
			if (m_CacheForeignKey.ContainsKey(cacheKey))
				return m_CacheForeignKey[cacheKey];

			try
			{
					using (U2Command cmd = pCon.CreateCommand())
					{
						if (pCon == null) throw new ArgumentNullException("U2Connection in null.");
						if (!pCon.IsOpen) throw new Exception("U2Connection is not open");
					
						// EscapeLiteral doubles any quotes so names stay inside their literals;
						// the catalog arguments are not sent to the procedure.
						string mdmSubr = string.Format("CALL *HS.FOREIGNKEY('{0}', '{1}', '{2}','{3}')", EscapeLiteral(pPKSchema), EscapeLiteral(pPKTableName), EscapeLiteral(pFKSchema), EscapeLiteral(pFKTableName));
						cmd.CommandText = mdmSubr;
						using (U2DataReader dr = cmd.ExecuteReader())
						{
						System.Data.DataTable schemaTable = dr.GetSchemaTable();
						while (dr.Read())
						{
 
							U2ForeignKey pRow = new U2ForeignKey();
							// String columns that are DBNull become empty strings.
							if (dr["PKTABLE_CAT"] is System.DBNull)
							{
								pRow.PrimaryCatalog =string.Empty;
							}
							else
							{
								pRow.PrimaryCatalog = (string)dr["PKTABLE_CAT"];
							}
							if (dr["PKTABLE_SCHEM"] is System.DBNull)
							{
								pRow.PrimarySchema = string.Empty;
							}
							else
							{
								pRow.PrimarySchema = (string)dr["PKTABLE_SCHEM"];
							}
							if (dr["PKTABLE_NAME"] is System.DBNull)
							{
								pRow.PrimaryTableName = string.Empty;
							}
							else
							{
								pRow.PrimaryTableName = (string)dr["PKTABLE_NAME"];
							}
							if (dr["PKCOLUMN_NAME"] is System.DBNull)
							{
								pRow.PrimaryColumnName = string.Empty;
							}
							else
							{
								pRow.PrimaryColumnName = (string)dr["PKCOLUMN_NAME"];
							}
							//FKTABLE_CAT 
							if (dr["FKTABLE_CAT"] is System.DBNull)
							{
								pRow.ForeignCatalog = string.Empty; ;
							}
							else
							{
								pRow.ForeignCatalog = (string)dr["FKTABLE_CAT"];
							}
							//FKTABLE_SCHEM 
							if (dr["FKTABLE_SCHEM"] is System.DBNull)
							{
								pRow.ForeignSchema = string.Empty;
							}
							else
							{
								pRow.ForeignSchema = (string)dr["FKTABLE_SCHEM"];
							}
							//FKTABLE_NAME
							if (dr["FKTABLE_NAME"] is System.DBNull)
							{
								pRow.ForeignTableName = string.Empty;
							}
							else
							{
								pRow.ForeignTableName = (string)dr["FKTABLE_NAME"];
							}
							//FKCOLUMN_NAME
							if (dr["FKCOLUMN_NAME"] is System.DBNull)
							{
								pRow.ForeignColumnName = string.Empty; ;
							}
							else
							{
								pRow.ForeignColumnName = (string)dr["FKCOLUMN_NAME"];
							}
							//KEY_SEQ 
							if (dr["KEY_SEQ"] is System.DBNull)
							{
								// Numeric columns that are DBNull become Int16.MinValue, which
								// sets missing values apart from 0.
								pRow.KeySeq = System.Int16.MinValue;
							}
							else
							{
								// KEY_SEQ is unboxed as int first, so the reader must return it as
								// Int32. Values outside the short range make Convert.ToInt16
								// throw, which lands in the catch and yields null.
								short lVal = Convert.ToInt16((int)dr["KEY_SEQ"]);
								pRow.KeySeq = lVal;
							}
							//UPDATE_RULE 
							if (dr["UPDATE_RULE"] is System.DBNull)
							{
								pRow.UPDATE_RULE = System.Int16.MinValue;
							}
							else
							{
								pRow.UPDATE_RULE = Convert.ToInt16(dr["UPDATE_RULE"]);
							}
							//DELETE_RULE 
							if (dr["DELETE_RULE"] is System.DBNull)
							{
								pRow.DELETE_RULE = System.Int16.MinValue;
							}
							else
							{
								pRow.DELETE_RULE = Convert.ToInt16(dr["DELETE_RULE"]);
							}

							if (dr["FK_NAME"] is System.DBNull)
							{
									pRow.ForeignKeyName = string.Empty;
							}
							else
							{
									pRow.ForeignKeyName = (string)dr["FK_NAME"];
							}
							if (dr["PK_NAME"] is System.DBNull)
							{
									pRow.PrimaryKeyName =string.Empty;
							}
							else
							{
									pRow.PrimaryKeyName = (string)dr["PK_NAME"];
							}
							if (dr["DEFERRABILITY"] is System.DBNull)
							{
									pRow.DEFERRABILITY = System.Int16.MinValue;
							}
							else
							{
									pRow.DEFERRABILITY = Convert.ToInt16(dr["DEFERRABILITY"]);
							}
	
							// The list is created on the first row only, so a result with no rows
							// stays null and is not cached.
							if (lresults == null)
								lresults = new List<U2ForeignKey>();
								lresults.Add(pRow);
							}
						}
						// Only non-null results are stored; a later identical call then skips the
						// server entirely.
						if (lresults != null) m_CacheForeignKey.Add(cacheKey, lresults);
					}
			
			}
			catch (Exception ex)
			{
				string msgin = ex.Message + ex.StackTrace;
				msgin = GetGenericMessage(msgin, "UVForeignKey", "GetForeignKeysInternal");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), msgin);
				// The failure has already been traced, and the caller receives null instead of an
				// exception.
				lresults = null;
			}
			finally
			{
				UniTrace.ExitIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Info), "UVForeignKey:GetForeignKeysInternal");
			}
			return lresults;
			}
		}

		/// <summary>
		/// Emits one row for each key column of the foreign table whose name appears in lColList
		/// and skips the rest. Catalog and schema on both sides come from the foreign table's key
		/// row.
		/// </summary>
		private static List<U2ForeignKey> CreateForeignKeyTable(U2Connection pCon, string pPKTableName, List<string> lColList, List<U2PrimaryKey> pPKList)
		{
			List<U2ForeignKey> lresults = new List<U2ForeignKey>();
			foreach (U2PrimaryKey lPKDR in pPKList)
			{
                U2ForeignKey lVal = new U2ForeignKey();
 				lVal.ForeignTableName = lPKDR.Table;
				lVal.ForeignCatalog = lPKDR.Catalog;
				lVal.PrimaryCatalog = lPKDR.Catalog;
				lVal.ForeignSchema = lPKDR.Schema;
				lVal.PrimarySchema = lPKDR.Schema;
				
				lVal.ForeignColumnName = lPKDR.Name;
                // An exact, case-sensitive match against the primary table's key column names.
                if (lColList.Exists(sd => sd.Equals(lVal.ForeignColumnName)))
                {
					// KeySeq and the key name come from the foreign table's key row, not from the
					// primary table.
					lVal.KeySeq = lPKDR.Ordinal;					
					lVal.ForeignKeyName = lPKDR.PrimaryKeyName;
					 // hard coded rules behavior
					lVal.UPDATE_RULE = 1;
					lVal.DELETE_RULE = 1;

					// The primary table name comes from the argument, and the primary column
					// reuses the matched foreign column name.
					lVal.PrimaryTableName = pPKTableName;
					
					lVal.PrimaryColumnName = lPKDR.Name;
					if (lresults == null)
						lresults = new List<U2ForeignKey>();
					lresults.Add(lVal);
                }
			}
			return lresults;

		}

		/// <summary>
		/// Appends to the given list one row whose strings are null and whose numbers are 0, so the
		/// result holds a single placeholder row rather than none.
		/// </summary>
		private static void EmptyForeignKeyTable(List<U2ForeignKey> lresults)
		{
            if (lresults == null)
            {
                lresults = new List<U2ForeignKey>();
            }
                U2ForeignKey lVal = new U2ForeignKey();
 
            lVal.PrimaryCatalog = null;
            lVal.PrimarySchema = null;
            lVal.PrimaryTableName = null;
            lVal.PrimaryColumnName = null;
            lVal.ForeignCatalog = null;
            lVal.ForeignSchema = null;
            lVal.ForeignTableName = null;
            lVal.ForeignColumnName = null;
			lVal.KeySeq = 0;
			lVal.UPDATE_RULE = 0;
            lVal.DELETE_RULE = 0;
            lVal.ForeignKeyName = null;
            lVal.PrimaryKeyName = null;
			lVal.DEFERRABILITY = 0;
            lresults.Add(lVal);            
			}

		/// <summary>
		/// Removes the dots from the server version, parses the remaining digits as an integer and
		/// compares them with 11110. A null version, or text that doesn't parse after the dots are
		/// removed, throws; the exception is traced and the answer is false.
		/// </summary>
		private bool IsForeignKeySupported(U2Connection pCon)
		{
			bool lisSupported = false;

			try
			{
				if (Convert.ToInt32(pCon.ServerVersion.Replace(".", "")) >= 11110)
				{
					lisSupported = true;
				}

			}
			catch (Exception x)
			{
				string msgin = x.Message + x.StackTrace;
				msgin = GetGenericMessage(msgin, "UVForeignKey", "IsForeignKeySupported");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), msgin);
			}

			return lisSupported;
		}

		/// <summary>
		/// Runs *HS.FOREIGNKEY on the given command with escaped names and reads each row into a
		/// U2ForeignKey. The numeric columns are unboxed as short directly, so the reader must
		/// return them as Int16 or the cast throws. The incoming lCallProc value is overwritten.
		/// </summary>
		private static string CallMDMSubr(string pPKSchema, string pPKTableName, string pFKSchema, string pFKTableName, U2Command cmd, string lCallProc)
		{
				lCallProc = string.Format("CALL *HS.FOREIGNKEY('{0}', '{1}', '{2}', '{3}')", EscapeLiteral(pPKSchema), EscapeLiteral(pPKTableName), EscapeLiteral(pFKSchema), EscapeLiteral(pFKTableName));
				cmd.CommandText = lCallProc;
				U2DataReader dr = cmd.ExecuteReader();
				System.Data.DataTable schemaTable = dr.GetSchemaTable();
				while (dr.Read())
				{

					U2ForeignKey pRow = new U2ForeignKey();

					if (dr["PKTABLE_CAT"] is System.DBNull)
					{
							pRow.PrimaryCatalog = string.Empty;
					}
					else
					{
							pRow.PrimaryCatalog = (string)dr["PKTABLE_CAT"];
					}

					if (dr["PKTABLE_SCHEM"] is System.DBNull)
					{
							pRow.PrimarySchema = string.Empty;
					}
					else
					{
							pRow.PrimarySchema = (string)dr["PKTABLE_SCHEM"];
					}

					if (dr["PKTABLE_NAME"] is System.DBNull)
					{
							pRow.PrimaryTableName = string.Empty;
					}
					else
					{
							pRow.PrimaryTableName = (string)dr["PKTABLE_NAME"];
					}

					if (dr["PKCOLUMN_NAME"] is System.DBNull)
					{
							pRow.PrimaryColumnName = string.Empty;
					}
					else
					{
							pRow.PrimaryColumnName = (string)dr["PKCOLUMN_NAME"];
					}

					if (dr["FKTABLE_CAT"] is System.DBNull)
					{
							pRow.ForeignCatalog = string.Empty;
					}
					else
					{
							pRow.ForeignCatalog = (string)dr["FKTABLE_CAT"];
					}

					if (dr["FKTABLE_SCHEM"] is System.DBNull)
					{
							pRow.ForeignSchema = string.Empty;
					}
					else
					{
							pRow.ForeignSchema= (string)dr["FKTABLE_SCHEM"];
					}

					if (dr["FKTABLE_NAME"] is System.DBNull)
					{
						pRow.ForeignTableName = string.Empty;
					}
					else
					{
						pRow.ForeignTableName = (string)dr["FKTABLE_NAME"];
					}

					if (dr["FKCOLUMN_NAME"] is System.DBNull)
					{
								pRow.ForeignColumnName = string.Empty; ;
					}
					else
					{
							pRow.ForeignColumnName = (string)dr["FKCOLUMN_NAME"];
					}

					if (dr["KEY_SEQ"] is System.DBNull)
					{
							pRow.KeySeq = System.Int16.MinValue;
					}
					else
					{
							pRow.KeySeq = (short)dr["KEY_SEQ"];
					}
					if (dr["UPDATE_RULE"] is System.DBNull)
					{
							pRow.UPDATE_RULE = System.Int16.MinValue;
					}
					else
					{
							pRow.UPDATE_RULE = (short)dr["UPDATE_RULE"];
					}

					if (dr["DELETE_RULE"] is System.DBNull)
					{
							pRow.DELETE_RULE = System.Int16.MinValue;
					}
					else
					{
							pRow.DELETE_RULE = (short)dr["DELETE_RULE"];
					}
					if (dr["FK_NAME"] is System.DBNull)
					{
						pRow.ForeignKeyName = string.Empty;
					}
					else
					{
						pRow.ForeignKeyName = (string)dr["FK_NAME"];
					}

					if (dr["PK_NAME"] is System.DBNull)
					{
						pRow.PrimaryKeyName = string.Empty;
					}
					else
					{
						pRow.PrimaryKeyName = (string)dr["PK_NAME"];
					}

					if (dr["DEFERRABILITY"] is System.DBNull)
					{
						pRow.DEFERRABILITY = System.Int16.MinValue;
					}
					else
					{
						pRow.DEFERRABILITY = (short)dr["DEFERRABILITY"];
					}
				}
			// Returns the command text that was executed.
			return lCallProc;
		}

        #region Cacheing
        /// <summary>
        /// Static, so every UVForeignKey instance shares this cache; ClearCache in
        /// UVPrimaryKeyAbstract empties only the primary key cache, not this one.
        /// </summary>
        static Dictionary<string, List<U2ForeignKey>> m_CacheForeignKey = new Dictionary<string, List<U2ForeignKey>>();
        #endregion


	}
}
