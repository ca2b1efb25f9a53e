namespace U2.Data.Client
{
	/// <summary>
	/// The names of the columns of the schema collections that U2Connection.GetSchema returns.
	/// </summary>
	public static class U2MetaDataColumnNames
	{
		/// <summary>The name of a collection.</summary>
		public const string CollectionName = "CollectionName";
		/// <summary>The number of restrictions of a collection.</summary>
		public const string NumberOfRestrictions = "NumberOfRestrictions";
		/// <summary>A reserved word.</summary>
		public const string ReservedWord = "ReservedWord";
		/// <summary>The separator of the parts of a composite identifier.</summary>
		public const string CompositeIdentifierSeparatorPattern = "CompositeIdentifierSeparatorPattern";
		/// <summary>The product name of the data source.</summary>
		public const string DataSourceProductName = "DataSourceProductName";
		/// <summary>The product version of the data source.</summary>
		public const string DataSourceProductVersion = "DataSourceProductVersion";
		/// <summary>The product version of the data source, normalized.</summary>
		public const string DataSourceProductVersionNormalized = "DataSourceProductVersionNormalized";
		/// <summary>How GROUP BY relates to the select list.</summary>
		public const string GroupByBehavior = "GroupByBehavior";
		/// <summary>How identifiers are cased.</summary>
		public const string IdentifierCase = "IdentifierCase";
		/// <summary>The pattern of an identifier.</summary>
		public const string IdentifierPattern = "IdentifierPattern";
		/// <summary>Whether ORDER BY columns must be in the select list.</summary>
		public const string OrderByColumnsInSelect = "OrderByColumnsInSelect";
		/// <summary>The format of a parameter marker.</summary>
		public const string ParameterMarkerFormat = "ParameterMarkerFormat";
		/// <summary>The pattern of a parameter marker.</summary>
		public const string ParameterMarkerPattern = "ParameterMarkerPattern";
		/// <summary>The longest parameter name.</summary>
		public const string ParameterNameMaxLength = "ParameterNameMaxLength";
		/// <summary>The pattern of a parameter name.</summary>
		public const string ParameterNamePattern = "ParameterNamePattern";
		/// <summary>How quoted identifiers are cased.</summary>
		public const string QuotedIdentifierCase = "QuotedIdentifierCase";
		/// <summary>The pattern of a quoted identifier.</summary>
		public const string QuotedIdentifierPattern = "QuotedIdentifierPattern";
		/// <summary>The pattern of a statement separator.</summary>
		public const string StatementSeparatorPattern = "StatementSeparatorPattern";
		/// <summary>The pattern of a string literal.</summary>
		public const string StringLiteralPattern = "StringLiteralPattern";
		/// <summary>The join operators the data source supports.</summary>
		public const string SupportedJoinOperators = "SupportedJoinOperators";
		/// <summary>The catalog of a table.</summary>
		public const string TableCatalog = "TABLE_CATALOG";
		/// <summary>The schema of a table.</summary>
		public const string TableSchema = "TABLE_SCHEMA";
		/// <summary>The name of a table.</summary>
		public const string TableName = "TABLE_NAME";
		/// <summary>The type of a table.</summary>
		public const string TableType = "TABLE_TYPE";
		/// <summary>The remarks on a table.</summary>
		public const string Remarks = "REMARKS";
	}
}
