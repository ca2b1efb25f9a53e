namespace U2.Data.Client
{
	/// <summary>
	/// The cursor a reader or result set uses.
	/// </summary>
	public enum U2CursorType
	{
		ForwardOnly = 0,
		FOWD = ForwardOnly,
		Dynamic,
		Static,
		Keyset,
	}
}
