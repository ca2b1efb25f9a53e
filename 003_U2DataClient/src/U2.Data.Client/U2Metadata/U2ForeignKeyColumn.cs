/*
 * Describes one column of a foreign key: its database, schema, table, key name, its own name, its
 * ordinal and the column it refers to.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2ForeignKeyColumn
    {
        public string Database { get; set; }

        public string Schema { get; set; }

        public string Table { get; set; }

        public string ForeignKey { get; set; }

        public string Name { get; set; }

        public int Ordinal { get; set; }

        public string ReferencedColumnName { get; set; }

        public U2ForeignKeyColumn()
        {
        }
    }
}
