namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// Whether an error number is the client's return code or the server's code.
	/// </summary>
	internal enum U2ErrorType
	{
		ErrorCode,
		ServerCode,
	}
}
