namespace U2.Data.Client
{
	/// <summary>
	/// The names of the schema collections that U2Connection.GetSchema returns.
	/// </summary>
	public static class U2MetaDataCollectionNames
	{
		/// <summary>The collections.</summary>
		public const string MetaDataCollections = "MetaDataCollections";
		/// <summary>The data source information.</summary>
		public const string DataSourceInformation = "DataSourceInformation";
		/// <summary>The restrictions of each collection.</summary>
		public const string Restrictions = "Restrictions";
		/// <summary>The reserved words.</summary>
		public const string ReservedWords = "ReservedWords";
		/// <summary>The data types.</summary>
		public const string DataTypes = "DataTypes";
		/// <summary>The catalogs (accounts).</summary>
		public const string Catalogs = "Catalogs";
		/// <summary>The schemas.</summary>
		public const string Schemas = "Schemas";
		/// <summary>The tables.</summary>
		public const string Tables = "Tables";
		/// <summary>The views.</summary>
		public const string Views = "Views";
		/// <summary>The columns.</summary>
		public const string Columns = "Columns";
		/// <summary>The primary keys.</summary>
		public const string PrimaryKeys = "PrimaryKeys";
		/// <summary>The foreign keys.</summary>
		public const string ForeignKeys = "ForeignKeys";
		/// <summary>The columns of the foreign keys.</summary>
		public const string ForeignKeyColumns = "ForeignKeyColumns";
		/// <summary>The indexes.</summary>
		public const string Indexes = "Indexes";
		/// <summary>The table privileges.</summary>
		public const string TablePrivileges = "TablePrivileges";
		/// <summary>The column privileges.</summary>
		public const string ColumnPrivileges = "ColumnPrivileges";
		/// <summary>The procedures.</summary>
		public const string Procedures = "Procedures";
		/// <summary>The parameters of the procedures.</summary>
		public const string ProcedureParameters = "ProcedureParameters";
	}
}
