using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provide the methods for getting the column name and metadata for primary keys.
    /// </summary>

    internal class UVPrimaryKeyNative : UVRoot
	{


		/// <summary>
		/// Returns table schema information for the primary key columns.
		/// </summary>
		/// <param name="pCon">The <see cref="U2.Data.Client.U2Connection"/> object that represents the connection to a Multivalue database.</param>
        /// <param name="pSchema">The schema of the primary key table.</param>
        /// <param name="pTableName">The name of the primary key table.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2PrimaryKey&gt;"/> object 
		/// that contains the column names of primary keys and metadata.</returns>
		public List<U2PrimaryKey> GetPrimaryKeysNative(U2Connection pCon, string pSchema, string pTableName)
		{
			try
			{
                List<U2PrimaryKey> lresults = new List<U2PrimaryKey>();
                var lUniSession = pCon.UniSession;

                // A missing or inactive session returns an empty list rather than throwing.
                if(lUniSession != null && lUniSession.IsActive)
                {
                    var ua = new UVAttribute();
                    // The attribute lookup gets an empty schema, so only the table name narrows
                    // it.
                    var lresult = ua.GetAttributes(lUniSession, string.Empty, pTableName);
                    if (lresult != null)
                    {
                        string lRequiredName = string.Empty;
                        foreach (U2Attribute item in lresult)
                        {
                            // The first attribute at location 1 names the key column. The break
                            // ignores any later match.
                            if (item.LocationInt == 1)
                            {
                                lRequiredName = item.Name;
                                break;
                            }
                        }
                        // One row is added whenever the attribute list is non-null, even if no
                        // location 1 attribute exists. In that case the name fields stay empty
                        // strings.
                        U2PrimaryKey lVal = new U2PrimaryKey();
                        lVal.IsUnique = true;
                        lVal.IsPrimary = true;
                        lVal.Table = pTableName;

                        lVal.Catalog = string.Empty;
                        lVal.Schema = string.Empty;
                        lVal.Name = lRequiredName;
                        lVal.Index = lRequiredName;
                        lVal.TableUniqueKey = lRequiredName;

                        // The key is always reported as a single column at ordinal 1, with no key
                        // name.
                        lVal.Ordinal = 1;
                        lVal.PrimaryKeyName = null;
                        lresults.Add(lVal);
                    }
                }
				return lresults;
			}
			catch (System.Exception x)
			{
				string msgin = x.Message + x.StackTrace;
				// Only the traced text is wrapped. The original exception is rethrown unchanged.
				msgin = GetGenericMessage(msgin, "UVRoot", "GetPrimaryKeysInternal");
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), msgin);
				throw x;
			}
		}
  	}
}
