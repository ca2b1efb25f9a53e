namespace U2.Data.Client
{
	/// <summary>
	/// Which accessor has read a large value; NotUsed, NotInvoked and Unused all mean none yet.
	/// </summary>
	internal enum GetFunctions
	{
		NotUsed = 0,
		NotInvoked = NotUsed,
		Unused = NotUsed,
		NonStreaming,
		Streaming,
		GetBytes,
		GetString,
		GetXmlReader,
	}
}
