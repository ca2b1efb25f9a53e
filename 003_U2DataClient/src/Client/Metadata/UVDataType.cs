using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;

namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// The data type accepted by Sql Server for .NET access (ADO.NET or EF).
    /// This is NOTTHE data type accepted by SSMS
    /// the ToString miscast by EF (wrongly presuming Length is supported)
    /// </summary>
    internal class UVDataType
    {
        private string m_U2SQLDataTypeName;
        private string m_U2DotNetDataType;
        private DbType m_U2Dbtype;
        private string m_TypeName;
        private string m_XsdTypeName;

        /// <summary>
        /// same as system.Data.IdDataType
        /// </summary>
        public string U2SQLDataTypeName
        {
            get { return m_U2SQLDataTypeName; }
            set { m_U2SQLDataTypeName = value; }
        }

        /// <summary>
        /// same as system.Data.IdDataType
        /// </summary>
        public string U2DotNetDataType
        {
            get { return m_U2DotNetDataType; }
            set { m_U2DotNetDataType = value; }
        }

        /// <summary>
        /// Same as DbType
        /// </summary>
        public DbType U2Dbtype
        {
            get { return m_U2Dbtype; }
            set { m_U2Dbtype = value; }
        }

        /// <summary>
        /// the full .Net type name (including nameapce i.e. System.xxx)
        /// </summary>
        public string TypeName
        {
            get { return m_TypeName; }
            set { m_TypeName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the XSD type.
        /// </summary>
        /// <value>
        /// Corresponding XSD datatype.
        /// </value>
        /// This is used when the schema file (XSD) is generated
        public string XsdTypeName
        {
            get { return m_XsdTypeName; }
            set { m_XsdTypeName = value; }
        }

        /// <summary>
        /// Pso the actual .Net type Object for the name TypeName
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public Type Type
        {
            get
            {
                // Resolved on every read. Type.GetType returns null for a name it cannot find and
                // throws on a null name. Without an assembly-qualified name only core library and
                // calling-assembly types resolve, so "System.Int32" works.
                return Type.GetType(m_TypeName);
            }
        }
    }

    /// <summary>
    /// Returns a list of known SQL 2012 DataTypes (reference set).
    /// Used to map the actual datatype in SQL 2012 to the property to generate
    /// in the .Net class
    /// </summary>
    internal class UVDataTypeList : List<UVDataType>
    {
    }
}
