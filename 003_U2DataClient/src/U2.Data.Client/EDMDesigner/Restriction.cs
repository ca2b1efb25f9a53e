namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// The restriction an EDM reader takes from a command's parameters, which come in (catalog, schema, table)
	/// triples: the value is the restriction's place in a triple.
	/// </summary>
	internal enum Restriction
	{
		/// <summary>The schema, second of a triple.</summary>
		Schema = 2,
		/// <summary>The table, third of a triple.</summary>
		Table = 3,
	}
}
