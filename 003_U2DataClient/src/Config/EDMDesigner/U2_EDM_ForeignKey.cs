/*
 * Holds one foreign-key column pairing as settable properties: catalog, schema, table and column
 * for each of the primary-key and foreign-key sides, plus an ordinal, an identifier and two
 * further values.
 */
namespace U2.Data.Client.EDMDesigner
{
    /// <summary>
    /// Encapsulates basic information for a foreign key
    /// </summary>
    class U2_EDM_ForeignKey
    {
        /// <summary>
        /// No setter checks its value, so nulls and duplicates are accepted.
        /// </summary>
        public int Ordinal { get; set; }
        public string PK_CatalogName { get; set; }
        public string PK_SchemaName { get; set; }
        public string PK_TableName { get; set; }
        public string PK_ColumnName { get; set; }
        public string FK_CatalogName { get; set; }
        public string FK_SchemaName { get; set; }
        public string FK_TableName { get; set; }
        public string FK_ColumnName { get; set; }
        public string C2 { get; set; }
        public string Id { get; set; }
        public bool C1 { get; set; }
    }


}
