/*
 * Describes one table for metadata queries, mapping several property names onto the same backing
 * fields.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2Table
    {
        string m_Name;
        string m_Id;
        string m_Schema;
        string m_Type;
        string m_Catalog;
        string m_Remarks;
        public string Id { get { return m_Id; } set { m_Id = value; } }
        /// <summary>
        /// CatalogName, Catalog and Database share m_Catalog, and SchemaName and Schema share
        /// m_Schema; assigning Database = "X" makes Catalog and CatalogName read "X" too.
        /// </summary>
        public string CatalogName { get { return m_Catalog; } set { m_Catalog = value; } }
        public string SchemaName { get { return m_Schema; } set { m_Schema = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Schema { get { return m_Schema; } set { m_Schema = value; } }
        public string Catalog { get { return m_Catalog; } set { m_Catalog = value; } }
        public string Database { get { return m_Catalog; } set { m_Catalog = value; } }
        public string Type { get { return m_Type; } set { m_Type = value; } }
        public string Remarks { get { return m_Remarks; } set { m_Remarks = value; } }
    }
}
