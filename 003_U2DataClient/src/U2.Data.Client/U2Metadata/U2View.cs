/*
 * Describes one view for metadata queries: its identity, owning account, type and remarks, and
 * whether it is updatable and has a check option. Several properties are aliases over one field.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2View
    {
        string m_Id;
        string m_Name;
        string m_Schema;
        U2Account m_Account;
        string m_Type;
        string m_Remarks;
        string m_Catalog;
        string m_CheckOption;
        string m_IsUpdatable;

        /// <summary>
        /// CheckOption and IsUpdatable are kept as strings, not booleans.
        /// </summary>
        public string CheckOption { set { m_CheckOption = value; } get { return m_CheckOption; } }
        public string IsUpdatable { set { m_IsUpdatable = value; } get { return m_IsUpdatable; } }

        public string Id { get { return m_Id; } set { m_Id = value; } }
        /// <summary>
        /// CatalogName, Catalog and Database all read and write m_Catalog, and SchemaName and
        /// Schema share m_Schema, so setting any alias changes the others.
        /// </summary>
        public string CatalogName { get { return m_Catalog; } set { m_Catalog = value; } }
        public string SchemaName { get { return m_Schema; } set { m_Schema = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public U2Account Account { get { return m_Account; } set { m_Account = value; } }
        public string Schema { get { return m_Schema; } set { m_Schema = value; } }
        public string Catalog { get { return m_Catalog; } set { m_Catalog = value; } }
        public string Database { get { return m_Catalog; } set { m_Catalog = value; } }
        public string Type { get { return m_Type; } set { m_Type = value; } }
        public string Remarks { get { return m_Remarks; } set { m_Remarks = value; } }

    }
}
