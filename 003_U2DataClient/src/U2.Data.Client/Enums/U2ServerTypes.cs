namespace U2.Data.Client
{
	/// <summary>
	/// The kind of server a connection talks to.
	/// </summary>
	internal enum U2ServerTypes
	{
		DB2_UNKNOWN,
		DB2_390,
		DB2_IDS,
		DB2_UW,
		DB2_400,
		U2_UV,
		U2_UD,
	}
}
