/*
 * Holds one record of facts about the data source, as strings plus one bool and one int: product
 * name and versions, group-by and identifier-case settings, pattern strings for identifiers,
 * quoted identifiers, parameter markers and names, statement separators and string literals, and
 * the supported join operators. The property names match the columns of the ADO.NET
 * DataSourceInformation metadata collection, so a row of that shape can be mapped onto it by name,
 * for instance with U2MapUtil.toList. Each property is a bare getter and setter over its own
 * field, with no checking.
 */
namespace U2.Data.Client.U2Metadata
{
    class U2DataSourceInformation
    {
        private string m_CompositeIdentifierSeparatorPattern;
        private string m_DataSourceProductName;
        private string m_DataSourceProductVersion;
        /// <summary>
        /// Stored as a separate value beside the raw version string; nothing here derives one from
        /// the other.
        /// </summary>
        private string m_DataSourceProductVersionNormalized;
        /// <summary>
        /// Kept as a string, not an enum, so whatever text the source supplies is stored unchanged.
        /// </summary>
        private string m_GroupByBehavior;
        private string m_IdentifierPattern;
        private string m_IdentifierCase;
        /// <summary>
        /// The only bool here; it stays false until set.
        /// </summary>
        private bool m_OrderByColumnsInSelect;
        private string m_ParameterMarkerFormat;
        private string m_ParameterMarkerPattern;
        /// <summary>
        /// The only numeric setting. When filled by U2MapUtil.toList, a DBNull cell becomes 0, and
        /// a cell holding 30 of any convertible type becomes 30 through Convert.ToInt32.
        /// </summary>
        private int m_ParameterNameMaxLength;
        private string m_ParameterNamePattern;
        /// <summary>
        /// Quoted identifiers get their own pattern and case setting, held apart from the unquoted
        /// ones above.
        /// </summary>
        private string m_QuotedIdentifierPattern;
        private string m_QuotedIdentifierCase;
        private string m_StatementSeparatorPattern;
        private string m_StringLiteralPattern;
        /// <summary>
        /// Held as one string; nothing here splits it into separate operators.
        /// </summary>
        private string m_SupportedJoinOperators;

        public string CompositeIdentifierSeparatorPattern
        {
            get { return m_CompositeIdentifierSeparatorPattern; }

            set { m_CompositeIdentifierSeparatorPattern = value; }
        }

        public string DataSourceProductName
        {
            get { return m_DataSourceProductName; }
            set { m_DataSourceProductName = value; }
        }

        public string DataSourceProductVersion
        {
            get { return m_DataSourceProductVersion; }
            set { m_DataSourceProductVersion = value; }
        }

        public string DataSourceProductVersionNormalized
        {
            get { return m_DataSourceProductVersionNormalized; }

            set { m_DataSourceProductVersionNormalized = value; }
        }

        public string GroupByBehavior
        {
            get { return m_GroupByBehavior; }

            set { m_GroupByBehavior = value; }
        }

        public string IdentifierPattern
        {
            get { return m_IdentifierPattern; }

            set { m_IdentifierPattern = value; }
        }

        public string IdentifierCase
        {
            get { return m_IdentifierCase; }
            set { m_IdentifierCase = value; }
        }

        public bool OrderByColumnsInSelect
        {
            get { return m_OrderByColumnsInSelect; }
            set { m_OrderByColumnsInSelect = value; }
        }

        public string ParameterMarkerFormat
        {
            get { return m_ParameterMarkerFormat; }
            set { m_ParameterMarkerFormat = value; }
        }

        public string ParameterMarkerPattern
        {
            get { return m_ParameterMarkerPattern; }

            set { m_ParameterMarkerPattern = value; }
        }

        public int ParameterNameMaxLength
        {
            get { return m_ParameterNameMaxLength; }

            set { m_ParameterNameMaxLength = value; }
        }

        public string ParameterNamePattern
        {
            get { return m_ParameterNamePattern; }
            set { m_ParameterNamePattern = value; }
        }

        public string QuotedIdentifierPattern
        {
            get { return m_QuotedIdentifierPattern; }

            set { m_QuotedIdentifierPattern = value; }
        }

        public string QuotedIdentifierCase
        {
            get { return m_QuotedIdentifierCase; }
            set { m_QuotedIdentifierCase = value; }
        }

        public string StatementSeparatorPattern
        {
            get { return m_StatementSeparatorPattern; }

            set { m_StatementSeparatorPattern = value; }
        }

        public string StringLiteralPattern
        {
            get { return m_StringLiteralPattern; }
            set { m_StringLiteralPattern = value; }
        }

        public string SupportedJoinOperators
        {
            get { return m_SupportedJoinOperators; }

            set { m_SupportedJoinOperators = value; }
        }

        public U2DataSourceInformation()
        {
        }
    }
}
