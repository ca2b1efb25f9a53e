/*
 * Describes one data type the source supports, with properties mostly named after the columns of
 * the ADO.NET DataTypes metadata collection. These cover the type's name and provider code, its
 * column size, the format and parameters used to declare it, its matching type name, a set of
 * capability flags, its scale range, its literal prefix and suffix, and its native type name. Like
 * the other metadata classes here, it only stores values: every member is a getter and setter over
 * a private field, and all flags start as false.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2DataTypes
    {
        private string m_TypeName;
        /// <summary>
        /// Provider-specific numeric type code, stored as an int without range checks.
        /// </summary>
        private int m_ProviderDbType;
        /// <summary>
        /// Held as a long, unlike the int sizes in U2Column, so sizes beyond the int range fit.
        /// </summary>
        private long m_ColumnSize;
        /// <summary>
        /// CreateFormat and CreateParameters are kept as raw strings; nothing here fills one from
        /// the other.
        /// </summary>
        private string m_CreateFormat;
        private string m_CreateParameters;
        /// <summary>
        /// A type name as text, not a System.Type object.
        /// </summary>
        private string m_DataType;
        private bool m_IsAutoincrementable;
        /// <summary>
        /// The capability flags from here down to IsUnsigned are independent booleans; setting one
        /// never changes another.
        /// </summary>
        private bool m_IsBestMatch;
        private bool m_IsCaseSensitive;
        private bool m_IsFixedLength;
        private bool m_IsFixedPrecisionScale;
        private bool m_IsLong;
        private bool m_IsNullable;
        private bool m_IsSearchable;
        private bool m_IsSearchableWithLike;
        private bool m_IsUnsigned;
        /// <summary>
        /// The scale bounds are shorts. Through U2MapUtil.toList a DBNull becomes 0, and 4 becomes
        /// 4 through Convert.ToInt16. Nothing checks that MinimumScale stays at or below
        /// MaximumScale.
        /// </summary>
        private short m_MaximumScale;
        private short m_MinimumScale;
        private bool m_IsConcurrencyType;
        /// <summary>
        /// Whether literals are supported is recorded apart from the prefix and suffix strings,
        /// which can be set either way.
        /// </summary>
        private bool m_IsLiteralsSupported;
        private string m_LiteralPrefix;
        private string m_LitteralSuffix;
        private string m_NativeDataType;

        public string TypeName
        {
            get { return m_TypeName; }
            set { m_TypeName = value; }
        }

        public int ProviderDbType
        {
            get { return m_ProviderDbType; }
            set { m_ProviderDbType = value; }
        }

        public long ColumnSize
        {
            get { return m_ColumnSize; }
            set { m_ColumnSize = value; }
        }

        public string CreateFormat
        {
            get { return m_CreateFormat; }
            set { m_CreateFormat = value; }
        }

        public string CreateParameters
        {
            get { return m_CreateParameters; }
            set { m_CreateParameters = value; }
        }

        public string DataType
        {
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        public bool IsAutoincrementable
        {
            get { return m_IsAutoincrementable; }
            set { m_IsAutoincrementable = value; }
        }

        public bool IsBestMatch
        {
            get { return m_IsBestMatch; }
            set { m_IsBestMatch = value; }
        }

        public bool IsCaseSensitive
        {
            get { return m_IsCaseSensitive; }
            set { m_IsCaseSensitive = value; }
        }

        public bool IsFixedLength
        {
            get { return m_IsFixedLength; }
            set { m_IsFixedLength = value; }
        }

        public bool IsFixedPrecisionScale
        {
            get { return m_IsFixedPrecisionScale; }
            set { m_IsFixedPrecisionScale = value; }
        }

        public bool IsLong
        {
            get { return m_IsLong; }
            set { m_IsLong = value; }
        }

        public bool IsNullable
        {
            get { return m_IsNullable; }
            set { m_IsNullable = value; }
        }

        public bool IsSearchable
        {
            get { return m_IsSearchable; }
            set { m_IsSearchable = value; }
        }

        public bool IsSearchableWithLike
        {
            get { return m_IsSearchableWithLike; }
            set { m_IsSearchableWithLike = value; }
        }

        public bool IsUnsigned
        {
            get { return m_IsUnsigned; }
            set { m_IsUnsigned = value; }
        }

        public short MaximumScale
        {
            get { return m_MaximumScale; }
            set { m_MaximumScale = value; }
        }

        public short MinimumScale
        {
            get { return m_MinimumScale; }
            set { m_MinimumScale = value; }
        }

        public bool IsConcurrencyType
        {
            get { return m_IsConcurrencyType; }
            set { m_IsConcurrencyType = value; }
        }

        public bool IsLiteralsSupported
        {
            get { return m_IsLiteralsSupported; }

            set { m_IsLiteralsSupported = value; }
        }

        public string LiteralPrefix
        {
            get { return m_LiteralPrefix; }
            set { m_LiteralPrefix = value; }
        }

        public string LitteralSuffix
        {
            get { return m_LitteralSuffix; }
            set { m_LitteralSuffix = value; }
        }

        public string NativeDataType
        {
            get { return m_NativeDataType; }

            set { m_NativeDataType = value; }
        }

        public U2DataTypes()
        {
        }
    }
}
