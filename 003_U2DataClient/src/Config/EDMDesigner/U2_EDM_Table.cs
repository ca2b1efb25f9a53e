namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// A table, view or file as the Entity Data Model designer lists it.
	/// </summary>
	internal class U2_EDM_Table
	{
		/// <summary>The table's id.</summary>
		public string Id { get; set; }
		/// <summary>The catalog.</summary>
		public string CatalogName { get; set; }
		/// <summary>The schema.</summary>
		public string SchemaName { get; set; }
		/// <summary>The name.</summary>
		public string Name { get; set; }
	}
}
