namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the attributes (dictionary items) of a UniVerse file. A UniVerse dictionary is read the way
	/// UDAttribute reads a UniData one: natively through UniDictionary, or over a SQL connection.
	/// </summary>
	internal class UVAttribute : UDAttribute
	{
	}
}
