/*
 * Carries the description of one column in a view: its owning names, position, type codes, sizes,
 * nullability, default value and remarks. Every value is a separate field set by callers.
 */
using System;

namespace U2.Data.Client.U2Metadata
{
    [Serializable]
    internal class U2ViewColumn
    {
        string m_Name;
        /// <summary>
        /// ParentTable holds a table object, while TableName and View hold plain names; neither is
        /// derived from the other.
        /// </summary>
        U2Table m_ParentTable;
        int m_Ordinal;
        int m_DataType;
        int m_MaxLength;
        int m_Precision;
        int m_Scale;
        /// <summary>
        /// Nullability is kept twice, as the bool IsNullable and the string Nullable, and the two
        /// are set independently.
        /// </summary>
        bool m_IsNullable;
        string m_DefaultValue;

        string m_Catalog;
        /// <summary>
        /// Unlike U2Table, Catalog and Database have their own fields here, so setting Catalog does
        /// not change Database.
        /// </summary>
        string m_Database;
        string m_Schema;
        string m_TableName;
        string m_View;
        string m_TypeName;
        int m_BufferLength;
        string m_Nullable;
        string m_Remarks;
        /// <summary>
        /// SqlDataType and SqlDatetimeSub are integer codes kept apart from DataType; each is
        /// assigned on its own.
        /// </summary>
        int m_SqlDataType;
        int m_SqlDatetimeSub;
        int m_CharOctelLength;

        public int CharOctelLength { set { m_CharOctelLength = value; } get { return m_CharOctelLength; } }
        public int SqlDatetimeSub { set { m_SqlDatetimeSub = value; } get { return m_SqlDatetimeSub; } }
        public int SqlDataType { set { m_SqlDataType = value; } get { return m_SqlDataType; } }
        public string Remarks { set { m_Remarks = value; } get { return m_Remarks; } }
        public string Nullable { set { m_Nullable = value; } get { return m_Nullable; } }
        public int BufferLength { set { m_BufferLength = value; } get { return m_BufferLength; } }
        public string TypeName { set { m_TypeName = value; } get { return m_TypeName; } }
        public string TableName { set { m_TableName = value; } get { return m_TableName; } }
        public string View { set { m_View = value; } get { return m_View; } }
        public string Schema { set { m_Schema = value; } get { return m_Schema; } }
        public string Catalog { set { m_Catalog = value; } get { return m_Catalog; } }
        public string Database { set { m_Database = value; } get { return m_Database; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public U2Table ParentTable { get { return m_ParentTable; } set { m_ParentTable = value; } }
        public int Ordinal { get { return m_Ordinal; } set { m_Ordinal = value; } }
        public int DataType { get { return m_DataType; } set { m_DataType = value; } }
        public int MaxLength { get { return m_MaxLength; } set { m_MaxLength = value; } }
        public int Precision { get { return m_Precision; } set { m_Precision = value; } }
        public int Scale { get { return m_Scale; } set { m_Scale = value; } }
        public bool IsNullable { get { return m_IsNullable; } set { m_IsNullable = value; } }
        public string DefaultValue { get { return m_DefaultValue; } set { m_DefaultValue = value; } }
    }
}
