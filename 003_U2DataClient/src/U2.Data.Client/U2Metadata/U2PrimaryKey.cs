/*
 * Describes one column of a table key: its catalog, schema and table, the column name, its
 * position in the key, the key's name, and separate unique and primary flags. Several properties
 * are aliases over the same backing field.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2PrimaryKey
    {
        private string m_TABLE_CAT;
        private string m_TABLE_SCHEM;
        private string m_TABLE_NAME;
        private string m_COLUMN_NAME;
        private byte m_KEY_SEQ;
        private string m_PK_NAME;
        /// <summary>
        /// IsUnique and IsPrimary are set independently; nothing here keeps them consistent with
        /// each other.
        /// </summary>
        private bool m_IsUnique;
        private bool m_IsPrimary;
        /// <summary>
        /// Catalog and Database both read and write m_TABLE_CAT, so they always hold the same
        /// value.
        /// </summary>
        public string Catalog
        {
            get { return m_TABLE_CAT; }
            set { m_TABLE_CAT = value; }
        }
        public bool IsUnique
        {
            get { return m_IsUnique; }
            set { m_IsUnique = value; }
        }
        public bool IsPrimary
        {
            get { return m_IsPrimary; }
            set { m_IsPrimary = value; }
        }
        public string Database
        {
            get { return m_TABLE_CAT; }
            set { m_TABLE_CAT = value; }
        }
        public string Schema
        {
            get { return m_TABLE_SCHEM; }
            set { m_TABLE_SCHEM = value; }
        }
        public string Table
        {
            get { return m_TABLE_NAME; }
            set { m_TABLE_NAME = value; }
        }
        /// <summary>
        /// Name, Index and TableUniqueKey all map to m_COLUMN_NAME; setting Index to "ID" also
        /// makes Name and TableUniqueKey read "ID".
        /// </summary>
        public string Name
        {
            get { return m_COLUMN_NAME; }
            set { m_COLUMN_NAME = value; }
        }
        public string Index
        {
            get { return m_COLUMN_NAME; }
            set { m_COLUMN_NAME = value; }
        }
        public string TableUniqueKey
        {
            get { return m_COLUMN_NAME; }
            set { m_COLUMN_NAME = value; }
        }
        /// <summary>
        /// Ordinal is a byte, so key positions are limited to 0 through 255; it reads 0 until set.
        /// </summary>
        public byte Ordinal
        {
            get { return m_KEY_SEQ; }
            set { m_KEY_SEQ = value; }
        }
        public string PrimaryKeyName
        {
            get { return m_PK_NAME; }
            set { m_PK_NAME = value; }
        }
    }
}
