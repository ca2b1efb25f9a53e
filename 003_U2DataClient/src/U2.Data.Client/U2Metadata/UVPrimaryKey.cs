using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
    using U2.Data.Client.Common;

    /// <summary>
    /// Provides methods to get metadata about primary keys.
    /// </summary>
    internal class UVPrimaryKey : UVPrimaryKeyAbstract
	{
        /// <summary>
        /// Gets the metadata about primary keys.
        /// </summary>
		/// <param name="pCon">A <see cref="U2.Data.Client.U2Connection"/> object that represents the connection to a Universe database.</param>
        /// <param name="pSchema">The schema of the primary key table.</param>
        /// <param name="pTableName">The name of the primary key table.</param>
		/// <returns>A <see cref="System.Collections.Generic.List&lt;U2.Data.Client.U2PrimaryKey&gt;"/> object that contains the metadata about the primary keys.</returns>
		public List<U2PrimaryKey> GetPrimaryKeys(U2Connection pCon, string pSchema, string pTableName)
		{
            // This shares the base lookup with UVForeignKeyColumn, so changing that lookup changes
            // both primary and foreign key results.
            return GetPrimaryKeysInternal(pCon, pSchema, pTableName);            
		}
    }
}
