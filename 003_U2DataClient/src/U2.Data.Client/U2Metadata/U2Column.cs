/*
 * Holds the description of one table column as plain settable properties: identity (catalog,
 * schema, table, name, ordinal), type (name, numeric code, SQL type and datetime subcode), size
 * (max length, precision, scale, buffer and octet lengths), nullability, default value and
 * remarks. Nothing is computed or validated, so every getter returns what was last set, and unset
 * members stay null, 0 or false. Some pairs of properties read and write the same field, so a
 * value set through one name shows up under the other.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2Column
    {
        private string m_Name;
        /// <summary>
        /// Object link to the owning table; no code here keeps it in step with the TableName
        /// string.
        /// </summary>
        private U2Table m_ParentTable;
        private int m_Ordinal;
        private int m_DataType;
        private int m_MaxLength;
        private int m_Precision;
        private int m_Scale;
        private bool m_IsNullable;
        private string m_DefaultValue;
        private string m_Catalog;
        private string m_Schema;
        private string m_TableName;
        private string m_TypeName;
        private int m_BufferLength;
        private string m_Nullable;
        private string m_Remarks;
        private int m_SqlDataType;
        private int m_SqlDatetimeSub;
        private int m_CharOctelLength;

        public int Ordinal
        {
            get { return m_Ordinal; }
            set { m_Ordinal = value; }
        }

        public string Catalog
        {
            get { return m_Catalog; }
            set { m_Catalog = value; }
        }

        public string Schema
        {
            get { return m_Schema; }
            set { m_Schema = value; }
        }

        /// <summary>
        /// Table and TableName both read and write m_TableName, so setting Table to "X" makes
        /// TableName return "X" too.
        /// </summary>
        public string Table
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Kept in m_IsNullable, apart from the string IsNullable property; setting one leaves the
        /// other unchanged.
        /// </summary>
        public bool IsNullableAsBoolean
        {
            get { return m_IsNullable; }
            set { m_IsNullable = value; }
        }

        /// <summary>
        /// Returns the type-name string from m_TypeName; the numeric type code lives in a different
        /// field, reached through DataTypeInt.
        /// </summary>
        public string DataType
        {
            get { return m_TypeName; }
            set { m_TypeName = value; }
        }

        public int MaxLength
        {
            get { return m_MaxLength; }
            set { m_MaxLength = value; }
        }

        public int Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }

        public int SqlDatetimeSub
        {
            get { return m_SqlDatetimeSub; }
            set { m_SqlDatetimeSub = value; }
        }

        public int Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        /// <summary>
        /// These three flags have no m_ field of their own and start as false.
        /// </summary>
        public bool IsIdentity { get; set; }

        public bool IsStoreGenerated { get; set; }
        
        public bool IsMultiSet { get; set; }

        public string DefaultValue
        {
            get { return m_DefaultValue; }
            set { m_DefaultValue = value; }
        }

        public int CharOctelLength
        {
            get { return m_CharOctelLength; }

            set { m_CharOctelLength = value; }
        }

        public int SqlDataType
        {
            get { return m_SqlDataType; }

            set { m_SqlDataType = value; }
        }

        public string Remarks
        {
            get { return m_Remarks; }

            set { m_Remarks = value; }
        }

        public string IsNullable
        {
            get { return m_Nullable; }
            set { m_Nullable = value; }
        }

        public int BufferLength
        {
            get { return m_BufferLength; }
            set { m_BufferLength = value; }
        }

        public string TableName
        {
            get { return m_TableName; }
            set { m_TableName = value; }
        }

        /// <summary>
        /// Database is another name for Catalog, since both use m_Catalog.
        /// </summary>
        public string Database
        {
            get { return m_Catalog; }
            set { m_Catalog = value; }
        }

        public U2Table ParentTable
        {
            get { return m_ParentTable; }
            set { m_ParentTable = value; }
        }

        public int DataTypeInt
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        public U2Column()
        {
        }
    }
}
