namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// An argument of a cataloged subroutine as the Entity Data Model designer lists it.
	/// </summary>
	internal class U2_EDM_SubroutineParameter
	{
		/// <summary>The database.</summary>
		public string Database { get; set; }
		/// <summary>The schema.</summary>
		public string SchemaName { get; set; }
		/// <summary>The subroutine.</summary>
		public string StoredProcedure { get; set; }
		/// <summary>The type of the value returned (null for a subroutine).</summary>
		public object ReturnDataType { get; set; }
		/// <summary>Whether it is an aggregate.</summary>
		public bool IsAggregate { get; set; }
		/// <summary>Whether it is built in.</summary>
		public bool IsBuiltIn { get; set; }
		/// <summary>Whether it takes no arguments.</summary>
		public bool IsNiladicFunction { get; set; }
		/// <summary>Whether it is composable.</summary>
		public bool IsComposable { get; set; }
		/// <summary>The argument's name, or null.</summary>
		public object Name { get; set; }
		/// <summary>The data type's name.</summary>
		public string DataType { get; set; }
		/// <summary>IN, OUT or INOUT.</summary>
		public string Mode { get; set; }
	}
}
