/*
 * Holds one row of index metadata: the table's catalog, schema and name, a non-unique flag, the
 * index qualifier and name, a type code, the column's ordinal position and name, its sort
 * direction, cardinality, page count and filter condition. Each property wraps its own field with
 * no checks.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    class U2Index
    {
        private string m_TABLE_CAT;
        private string m_TABLE_SCHEM;
        private string m_TABLE_NAME;
        /// <summary>
        /// The non-unique flag is a short, not a bool. Through U2MapUtil.toList it goes through
        /// Convert.ToInt16, so a cell holding 1 becomes 1 and a DBNull becomes 0.
        /// </summary>
        private short m_NON_UNIQUE;
        private string m_INDEX_QUALIFIER;
        private string m_INDEX_NAME;
        private short m_TYPE;
        /// <summary>
        /// One instance covers one column of an index; an index over three columns takes three
        /// instances, told apart by this position.
        /// </summary>
        private short m_ORDINAL_POSITION;
        private string m_COLUMN_NAME;
        private string m_ASC_OR_DESC;
        /// <summary>
        /// Cardinality and Pages are ints, so rows mapped by U2MapUtil.toList go through
        /// Convert.ToInt32.
        /// </summary>
        private int m_CARDINATLITY;
        private int m_PAGES;
        private string m_FILTER_CONDITION;

        public string Catalog
        {
            get { return m_TABLE_CAT; }
            set { m_TABLE_CAT = value; }
        }

        public string Schema
        {
            get { return m_TABLE_SCHEM; }
            set { m_TABLE_SCHEM = value; }
        }

        public string TableName
        {
            get { return m_TABLE_NAME; }
            set { m_TABLE_NAME = value; }
        }

        public short Non_Unique
        {
            get { return m_NON_UNIQUE; }
            set { m_NON_UNIQUE = value; }
        }

        public string Index_Qualifier
        {
            get { return m_INDEX_QUALIFIER; }
            set { m_INDEX_QUALIFIER = value; }
        }

        public string Index_Name
        {
            get { return m_INDEX_NAME; }
            set { m_INDEX_NAME = value; }
        }

        public short Type
        {
            get { return m_TYPE; }
            set { m_TYPE = value; }
        }

        public short OrdinalPosition
        {
            get { return m_ORDINAL_POSITION; }
            set { m_ORDINAL_POSITION = value; }
        }

        public string ColumnName
        {
            get { return m_COLUMN_NAME; }
            set { m_COLUMN_NAME = value; }
        }

        public string Asc_OR_Desc
        {
            get { return m_ASC_OR_DESC; }
            set { m_ASC_OR_DESC = value; }
        }

        public int Cardinality
        {
            get { return m_CARDINATLITY; }
            set { m_CARDINATLITY = value; }
        }

        public int Pages
        {
            get { return m_PAGES; }
            set { m_PAGES = value; }
        }

        public string Filter_Condition
        {
            get { return m_FILTER_CONDITION; }
            set { m_FILTER_CONDITION = value; }
        }

        public U2Index()
        {
        }
    }
}
