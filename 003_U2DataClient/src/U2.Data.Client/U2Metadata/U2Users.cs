/*
 * Holds one user entry for metadata queries: a numeric id, a name, and creation and update
 * timestamps.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2Users
    {
        /// <summary>
        /// uid is a 16-bit signed value, so ids outside -32768 to 32767 cannot be stored.
        /// </summary>
        private Int16 m_uid;
        private String m_name;
        /// <summary>
        /// Dates that were never assigned read as DateTime.MinValue.
        /// </summary>
        private DateTime m_createdate;
        private DateTime m_updatedate;

        public Int16 uid
        {
            get { return m_uid; }
            set { m_uid = value; }
        }

        public String name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public DateTime createdate
        {
            get { return m_createdate; }
            set { m_createdate = value; }
        }

        public DateTime updatedate
        {
            get { return m_updatedate; }
            set { m_updatedate = value; }
        }
    }
}
