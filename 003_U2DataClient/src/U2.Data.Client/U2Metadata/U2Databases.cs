/*
 * Holds one database's name, short id and creation date. U2MapUtil.toList binds DataTable columns
 * to properties by exact name, so rows it maps need columns named database_name, Dbid and
 * create_date.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    class U2Databases
    {
        private string m_database_name;
        private short m_Dbid;
        private DateTime m_create_date;

        public string database_name
        {
            get { return m_database_name; }
            set { m_database_name = value; }
        }

        public short Dbid
        {
            get { return m_Dbid; }
            set { m_Dbid = value; }
        }

        public DateTime create_date
        {
            get { return m_create_date; }
            set { m_create_date = value; }
        }

        public U2Databases()
        {
        }
    }
}
