/*
 * Describes how one U2 SQL data type maps to a .NET type name and an ADO.NET DbType;
 * UDDataTypeList holds a set of these mappings.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace U2.Data.Client.U2Metadata
{
    class UDDataType
    {
        private string m_U2SQLDataTypeName;
        private string m_U2DotNetDataType;
        private DbType m_U2Dbtype;
        private string m_TypeName;

        public string U2SQLDataTypeName { get { return m_U2SQLDataTypeName; } set { m_U2SQLDataTypeName = value; } }
        public string U2DotNetDataType { get { return m_U2DotNetDataType; } set { m_U2DotNetDataType = value; } }
        public DbType U2Dbtype { get { return m_U2Dbtype; } set { m_U2Dbtype = value; } }
        public string TypeName { get { return m_TypeName; } set { m_TypeName = value; } }
        /// <summary>
        /// Resolves TypeName through Type.GetType on every read, which returns null when the name
        /// is not found. A name such as System.String resolves, but types outside the core library
        /// and the calling assembly need an assembly-qualified name.
        /// </summary>
        public System.Type Type { get { return System.Type.GetType(m_TypeName); } }
    }

    [Serializable]
    class UDDataTypeList : List<UDDataType>
    {
    }

}
