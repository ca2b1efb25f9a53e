/*
 * Describes one subroutine for metadata queries and can record the account and schema in which it
 * was found.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2Subroutine
    {
        /// <summary>
        /// These private fields are separate from the public SchemaName and Schema properties,
        /// which the constructors leave null.
        /// </summary>
        string m_SchemaName;
        U2Account m_Account;
        U2Schema m_ParentSchema;

        public string Id { set; get; }
        public string CatalogName { set; get; }
        public string SchemaName { set; get; }
        public string Name { set; get; }
        public string Schema { set; get; }

        public U2Subroutine() { }

        /// <summary>
        /// Builds a new U2Schema from the account, so m_SchemaName becomes the account's
        /// AccountName.
        /// </summary>
        public U2Subroutine(U2Account pU2Account)
        {
            m_ParentSchema = new U2Schema(pU2Account);
            m_SchemaName = m_ParentSchema.SchemaName;
            m_Account = pU2Account;

        }
        public U2Subroutine(U2Account pU2Account, U2Schema pU2Schema)
        {
            m_ParentSchema = pU2Schema;
            m_SchemaName = m_ParentSchema.SchemaName;
            m_Account = pU2Account;
        }

    }
}
