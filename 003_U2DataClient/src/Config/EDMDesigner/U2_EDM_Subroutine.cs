namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// A cataloged subroutine as the Entity Data Model designer lists it.
	/// </summary>
	internal class U2_EDM_Subroutine
	{
		/// <summary>The subroutine's id.</summary>
		public string Id { get; set; }
		/// <summary>The catalog.</summary>
		public string CatalogName { get; set; }
		/// <summary>The schema.</summary>
		public string SchemaName { get; set; }
		/// <summary>The name.</summary>
		public string Name { get; set; }
	}
}
