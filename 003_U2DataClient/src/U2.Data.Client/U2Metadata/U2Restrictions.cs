/*
 * Describes one restriction of a metadata collection: the collection it belongs to, the
 * restriction's name and default value, and its position number.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2Restrictions
    {
        private string m_CollectionName;
        private string m_RestrictionName;
        private string m_RestrictionDefault;
        /// <summary>
        /// RestrictionNumber defaults to 0 until set; nothing here checks it against the
        /// collection's NumberOfRestriction.
        /// </summary>
        private int m_RestrictionNumber;
        public int RestrictionNumber
        {
            get { return m_RestrictionNumber; }
            set { m_RestrictionNumber = value; }
        }
        public string CollectionName
        {
            get { return m_CollectionName; }
            set { m_CollectionName = value; }
        }
        public string RestrictionName
        {
            get { return m_RestrictionName; }
            set { m_RestrictionName = value; }
        }
        public string RestrictionDefault
        {
            get { return m_RestrictionDefault; }
            set { m_RestrictionDefault = value; }
        }
    }
}
