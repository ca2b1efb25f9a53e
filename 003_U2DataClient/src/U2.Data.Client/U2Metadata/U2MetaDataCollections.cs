/*
 * Describes one metadata collection: its name, how many restrictions it accepts and how many parts
 * make up an identifier in it. Both counts are plain ints that default to 0 until a caller sets
 * them.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2MetaDataCollections
    {
        private string m_CollectionName;
        private int m_NumberOfRestriction;
        private int m_NumberOfIdentifierParts;

        public string CollectionName
        {
            get { return m_CollectionName; }
            set { m_CollectionName = value; }
        }
        public int NumberOfRestriction
        {
            get { return m_NumberOfRestriction; }
            set { m_NumberOfRestriction = value; }
        }
        public int NumberOfIdentifierParts
        {
            get { return m_NumberOfIdentifierParts; }
            set { m_NumberOfIdentifierParts = value; }
        }
    }
}
