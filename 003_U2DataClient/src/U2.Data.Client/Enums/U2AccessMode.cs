namespace U2.Data.Client
{
	/// <summary>
	/// How metadata is read: through UniObjects (Native) or SQL (Uci).
	/// </summary>
	public enum U2AccessMode
	{
		Native,
		Uci,
	}
}
