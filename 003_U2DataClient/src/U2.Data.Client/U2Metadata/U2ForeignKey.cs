/*
 * Holds one row of foreign-key metadata: catalog, schema, table and column on the primary side and
 * on the foreign side, the key sequence, the update and delete rules, both key names and a
 * deferrability code. Each property is a plain getter and setter, and the public names differ from
 * the upper-case field names.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2ForeignKey
    {
        private string m_PKTABLE_CATALOG;
        private string m_PKTABLE_SCHEMA;
        private string m_PKTABLE_NAME;
        private string m_PKCOLUMN_NAME;
        private string m_FKTABLE_CATALOG;
        private string m_FKTABLE_SCHEMA;
        private string m_FKTABLE_NAME;
        private string m_FKCOLUMN_NAME;
        private short m_KEY_SEQ;
        private short m_UPDATE_RULE;
        private short m_DELETE_RULE;
        private string m_FK_NAME;
        private string m_PK_NAME;
        private short m_DEFERRABILITY;

        /// <summary>
        /// U2MapUtil.toList looks up properties, not fields, so source columns must be named
        /// PrimaryCatalog and so on, not PKTABLE_CATALOG.
        /// </summary>
        public string PrimaryCatalog
        {
            get { return m_PKTABLE_CATALOG; }
            set { m_PKTABLE_CATALOG = value; }
        }

        public string PrimarySchema
        {
            get { return m_PKTABLE_SCHEMA; }
            set { m_PKTABLE_SCHEMA = value; }
        }

        public string PrimaryTableName
        {
            get { return m_PKTABLE_NAME; }
            set { m_PKTABLE_NAME = value; }
        }

        /// <summary>
        /// Each instance pairs a single primary column with a single foreign column, so a key over
        /// several columns takes several instances.
        /// </summary>
        public string PrimaryColumnName
        {
            get { return m_PKCOLUMN_NAME; }
            set { m_PKCOLUMN_NAME = value; }
        }

        public string ForeignCatalog
        {
            get { return m_FKTABLE_CATALOG; }
            set { m_FKTABLE_CATALOG = value; }
        }

        public string ForeignSchema
        {
            get { return m_FKTABLE_SCHEMA; }
            set { m_FKTABLE_SCHEMA = value; }
        }

        public string ForeignTableName
        {
            get { return m_FKTABLE_NAME; }
            set { m_FKTABLE_NAME = value; }
        }

        public string ForeignColumnName
        {
            get { return m_FKCOLUMN_NAME; }
            set { m_FKCOLUMN_NAME = value; }
        }

        /// <summary>
        /// Position of this column pair in the key, stored as a short, so through U2MapUtil.toList
        /// a DBNull becomes 0.
        /// </summary>
        public short KeySeq
        {
            get { return m_KEY_SEQ; }
            set { m_KEY_SEQ = value; }
        }

        /// <summary>
        /// The update, delete and deferrability rules are raw short codes; nothing here maps them
        /// to meanings.
        /// </summary>
        public short UPDATE_RULE
        {
            get { return m_UPDATE_RULE; }
            set { m_UPDATE_RULE = value; }
        }

        public short DELETE_RULE
        {
            get { return m_DELETE_RULE; }
            set { m_DELETE_RULE = value; }
        }

        public string ForeignKeyName
        {
            get { return m_FK_NAME; }
            set { m_FK_NAME = value; }
        }

        public string PrimaryKeyName
        {
            get { return m_PK_NAME; }
            set { m_PK_NAME = value; }
        }

        public short DEFERRABILITY
        {
            get { return m_DEFERRABILITY; }
            set { m_DEFERRABILITY = value; }
        }

        public U2ForeignKey()
        {
        }
    }
}
