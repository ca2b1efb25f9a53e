/*
 * Holds the data source's reserved-word text in a single string property.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2ReservedWords
    {
        private string m_ReservedWords;

        public string ReservedWords
        {
            get { return m_ReservedWords; }
            set { m_ReservedWords = value; }
        }
    }
}
