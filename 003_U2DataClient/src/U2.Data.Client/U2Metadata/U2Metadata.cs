/*
 * Describes U2 server accounts and the columns of their files as property bags. U2Account holds
 * the connection settings for one account. Reading its Schemas property can ask UVSchema to build
 * the schema list from the account itself, so ServerType and the other settings must be filled
 * before that read. U2Attribute describes one column: its name, location, conversion codes, SQL
 * typing figures and nullability. It also keeps links to the owning account, schema and file,
 * which come from its constructors or setters. The ForReflection classes hold only string
 * auto-properties, and the two list classes add nothing to List.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;


namespace U2.Data.Client.U2Metadata
{
    /// <summary>
    /// Summary description for U2AccountForReflection.
    /// </summary>
    internal class U2AccountForReflection
    {
        /// <summary>
        /// Only auto-properties, so a reflection walk over this type sees exactly these two string
        /// properties and nothing computed.
        /// </summary>
        public string Account { get; set; }
        public string AccountPath { get; set; }
    }

    /// <summary>
    /// Summary description for U2Account.
    /// </summary>
    internal class U2Account
    {
        #region Member Variables
        private string m_AccountAlias;
        private string m_AccountName;
        private string m_AccountPath;
        private string m_InstanceName;
        private string m_ServerName;
        private string m_Port;
        private string m_UserName;
        private string m_Password;
        private string m_ServerType;
        private string m_RpcServiceType;

        /// <summary>
        /// Starts as an empty list, so Schemas returns an empty list rather than null when nothing
        /// was assigned and ServerType matches neither recognized value.
        /// </summary>
        private List<U2Schema> m_SchemaCollection = new List<U2Schema>();
        #endregion

        #region Constructor, Finalize

        public U2Account()
        {
        }
        #endregion
        public List<U2Schema> Schemas
        {
            get
            {
                // Each read with ServerType exactly "uvcs" or "udcs" builds a new UVSchema and
                // replaces the stored list with its GetSchemas result, discarding anything
                // assigned through the setter. The comparison is ordinal and case-sensitive, so
                // "UVCS" or null returns the stored list unchanged.
                if (ServerType == "uvcs")
            {
                    UVSchema lUVSchema = new UVSchema();
                    this.m_SchemaCollection = lUVSchema.GetSchemas(this);
            }
                else if (ServerType == "udcs")
                {
                    UVSchema lUVSchema = new UVSchema();
                    this.m_SchemaCollection = lUVSchema.GetSchemas(this);
            }
            return m_SchemaCollection;
        }
            // A value assigned here survives only while ServerType is neither "uvcs" nor "udcs";
            // otherwise the next read overwrites it.
            set
            {
                m_SchemaCollection = value;
            }
        }

        #region Public Properties
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        public string ServerType
        {
            get
            {
                return m_ServerType;
            }
            set
            {
                m_ServerType = value;
            }
        }

        public string RpcServiceType
        {
            get
            {
                return m_RpcServiceType;
            }
            set
            {
                m_RpcServiceType = value;
            }
        }

        public string AccountAlias
        {
            get
            {
                return m_AccountAlias;
            }
            set
            {
                m_AccountAlias = value;
            }
        }

        public string AccountName
        {
            get
            {
                return m_AccountName;
            }
            set
            {
                m_AccountName = value;
            }
        }

        public string AccountPath
        {
            get
            {
                return m_AccountPath;
            }
            set
            {
                m_AccountPath = value;
            }
        }

        public string InstanceName
        {
            get
            {
                return m_InstanceName;
            }
            set
            {
                m_InstanceName = value;
            }
        }

        public string ServerName
        {
            get
            {
                return m_ServerName;
            }
            set
            {
                m_ServerName = value;
            }
        }
        /// <summary>
        /// Kept as text; nothing here parses or range-checks the port.
        /// </summary>
        public string Port
        {
            get
            {
                return m_Port;
            }
            set
            {
                m_Port = value;
            }
        }

        #endregion
        /// <summary>
        /// Walks the public properties by reflection and writes each string-typed one as Name=value
        /// followed by a tab. Schemas is skipped before GetValue is called, because its type is
        /// List&lt;U2Schema&gt;, so building this text never starts a schema lookup. A null value
        /// prints as empty through the ?. operator. For example, ServerName null and Port "1234"
        /// add "ServerName=\t" and "Port=1234\t" among the other entries.
        /// </summary>
        public override string ToString()
        {
            StringBuilder propsOut = new StringBuilder();
            foreach (PropertyInfo lProperty in this.GetType().GetProperties())
            {
                if (lProperty.PropertyType == typeof(System.String))
                {
                    string data = lProperty.Name + "=" + lProperty.GetValue(this, null)?.ToString() + "\t";
                    propsOut.Append(data);
                }
            }
            return propsOut.ToString();
        }

    }
    /// <summary>
    /// Summary description for U2AccountList.
    /// </summary>
    internal class U2AccountList : List<U2Account>
    {
        #region Constructor
        #endregion
    }
    /// <summary>
    /// Summary description for U2AttributeForReflection.
    /// </summary>
    [global::System.Reflection.ObfuscationAttribute(Exclude = true)]
    internal class U2AttributeForReflection
    {
        /// <summary>
        /// Shares most names with U2Attribute properties, but every value here is a string, and
        /// SqlDataType, Tmp1 and Tmp2 have no U2Attribute counterpart.
        /// </summary>
        public string Name { get; set; }
        public string FieldType { get; set; }
        public string Location { get; set; }
        public string ConversionString { get; set; }

        public string DisplayName { get; set; }
        public string Format { get; set; }
        public string SingleORMulti { get; set; }
        public string Association { get; set; }
        public string SqlDataType { get; set; }
        public string Tmp1 { get; set; }
        public string Tmp2 { get; set; }
    }
    /// <summary>
    /// The constructors differ only in how many of the account, schema and file links they fill.
    /// Links left out stay null until set through Account, Schema or File.
    /// </summary>
    internal class U2Attribute
    {
        #region Constructor, Finalize
        public U2Attribute()
        { }

        public U2Attribute(U2Account pU2Account)
        {
            m_Account = pU2Account;
        }

        public U2Attribute(U2Account pU2Account, U2Schema pSchema)
        {
            m_Account = pU2Account;
            m_Schema = pSchema;
        }

        public U2Attribute(U2Account pU2Account, U2Schema pSchema, U2File pU2File)
        {
            m_Account = pU2Account;
            m_Schema = pSchema;
            m_U2File = pU2File;
        }
        #endregion

        #region Member variables
        private string m_Name;
        /// <summary>
        /// A CLR type kept apart from the FieldType and DataType strings; nothing here derives one
        /// from another.
        /// </summary>
        private Type m_Type;
        private string m_FieldType;
        private string m_DisplayName;
        private string m_ConversionString;
        private string m_ConversionString2;
        private string m_Location;
        /// <summary>
        /// Stored independently of the Location string; nothing here parses one from the other, so
        /// both must be set where both are read.
        /// </summary>
        private int m_LocationInt;
        private string m_Location2;
        /// <summary>
        /// Table, Database and SchemaName start as empty strings and DataType as VARCHAR. A new
        /// attribute therefore reports a VARCHAR with no owner names, not nulls.
        /// </summary>
        private string m_TableName = string.Empty;
        private string m_DataType = "VARCHAR";
        private string m_Database = string.Empty;
        private string m_SchemaName = string.Empty;
        private string m_Format;
        private string m_Association;
        private string m_SingleORMulti;



        /// <summary>
        /// IsNullable and IsNullableAsBoolean are separate fields defaulting to "YES" and true.
        /// Setting one does not update the other, so callers must keep them in step.
        /// </summary>
        private string m_IsNullable = "YES";
        private bool m_IsNullableAsBoolean = true;
        private string m_DefaultValue = string.Empty;



        public bool IsNullableAsBoolean
        {
            get { return m_IsNullableAsBoolean; }
            set { m_IsNullableAsBoolean = value; }
        }

        public string DefaultValue
        {
            get { return m_DefaultValue; }
            set { m_DefaultValue = value; }
        }

        public string IsNullable
        {
            get { return m_IsNullable; }
            set { m_IsNullable = value; }
        }


        public string SchemaName
        {
            get { return m_SchemaName; }
            set { m_SchemaName = value; }
        }

        public string DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }
        /// <summary>
        /// Table and U2TableName both read and write m_TableName, so a change through either name
        /// shows through the other.
        /// </summary>
        public string Table
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }
        public string U2TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        public string Database
        {
            get { return m_Database; }
            set { m_Database = value; }
        }

        private string m_FieldDefn;

        private string m_FileName;

        /// <summary>
        /// Supplied by the constructors or the Account, Schema and File setters; this class never
        /// creates these objects itself.
        /// </summary>
        private U2Account m_Account;
        private U2Schema m_Schema;
        private U2File m_U2File;
        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public System.Type Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public string FieldType
        {
            get
            {
                return m_FieldType;
            }
            set
            {
                m_FieldType = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                m_DisplayName = value;
            }
        }

        public string ConversionString
        {
            get
            {
                return m_ConversionString;
            }
            set
            {
                m_ConversionString = value;
            }
        }

        public string ConversionString2
        {
            get
            {
                return m_ConversionString2;
            }
            set
            {
                m_ConversionString2 = value;
            }
        }

        public string Location
        {
            get
            {
                return m_Location;
            }
            set
            {
                m_Location = value;
            }
        }

        public int LocationInt
        {
            get
            {
                return m_LocationInt;
            }
            set
            {
                m_LocationInt = value;
            }
        }

        public string Location2
        {
            get
            {
                return m_Location2;
            }
            set
            {
                m_Location2 = value;
            }
        }

        public string Format
        {
            get
            {
                return m_Format;
            }
            set
            {
                m_Format = value;
            }
        }

        public string Association
        {
            get
            {
                return m_Association;
            }
            set
            {
                m_Association = value;
            }
        }

        public string SingleORMulti
        {
            get
            {
                return m_SingleORMulti;
            }
            set
            {
                m_SingleORMulti = value;
            }
        }

        public string FieldDefn
        {
            get
            {
                return m_FieldDefn;
            }
            set
            {
                m_FieldDefn = value;
            }
        }

        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                m_FileName = value;
            }
        }

        public U2Account Account
        {
            get
            {
                return m_Account;
            }
            set
            {
                m_Account = value;
            }
        }

        public U2Schema Schema
        {
            get
            {
                return m_Schema;
            }
            set
            {
                m_Schema = value;
            }
        }

        public U2File File
        {
            get
            {
                return m_U2File;
            }
            set
            {
                m_U2File = value;
            }
        }

        private string m_XsdType;
        public string XsdType
        {
            get
            {
                return m_XsdType;
            }
            set
            {
                m_XsdType = value;
            }
        }

        /// <summary>
        /// All three start at 0, which readers cannot tell apart from an explicitly set zero.
        /// </summary>
        private int m_MaxLength;
        private int m_Precision;
        private int m_Scale;

        public int Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }
        public int Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }
        public int MaxLength
        {
            get { return m_MaxLength; }
            set { m_MaxLength = value; }
        }

        #endregion
    }

    /// <summary>
    /// Summary description for U2AttributeList.
    /// </summary>
    internal class U2AttributeList : List<U2Attribute>
    {
        #region Constructor
        #endregion
    }
}
