namespace U2.Data.Client
{
	/// <summary>
	/// What a command selects.
	/// </summary>
	public enum U2SelectionType
	{
		/// <summary>No selection was made for the command.</summary>
		EmptySelection,
	}
}
