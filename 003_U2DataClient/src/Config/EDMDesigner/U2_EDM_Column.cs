namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// A column of a table or view as the Entity Data Model designer lists it.
	/// </summary>
	internal class U2_EDM_Column
	{
		/// <summary>The column's place in its table.</summary>
		public int Ordinal { get; set; }
		/// <summary>The catalog.</summary>
		public string Catalog { get; set; }
		/// <summary>The schema.</summary>
		public string Schema { get; set; }
		/// <summary>The table.</summary>
		public string Table { get; set; }
		/// <summary>The name.</summary>
		public string Name { get; set; }
		/// <summary>Whether the column may be null.</summary>
		public bool IsNullable { get; set; }
		/// <summary>The data type's name.</summary>
		public string DataType { get; set; }
		/// <summary>The longest value.</summary>
		public int MaxLength { get; set; }
		/// <summary>The precision.</summary>
		public int Precision { get; set; }
		/// <summary>The date and time subtype.</summary>
		public int SqlDatetimeSub { get; set; }
		/// <summary>The scale.</summary>
		public int Scale { get; set; }
		/// <summary>Whether the column is an identity.</summary>
		public bool IsIdentity { get; set; }
		/// <summary>Whether the server makes its values.</summary>
		public bool IsStoreGenerated { get; set; }
		/// <summary>Whether the column is multivalued.</summary>
		public bool IsMultiSet { get; set; }
	}
}
