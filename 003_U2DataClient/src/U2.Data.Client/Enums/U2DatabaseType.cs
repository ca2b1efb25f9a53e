namespace U2.Data.Client
{
	/// <summary>
	/// The U2 database a server runs.
	/// </summary>
	public enum U2DatabaseType
	{
		Universe,
		Unidata,
	}
}
