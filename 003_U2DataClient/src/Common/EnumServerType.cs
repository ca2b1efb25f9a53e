namespace U2.Data.Client.Common
{
	/// <summary>
	/// The U2 server types.
	/// </summary>
	internal enum EnumServerType
	{
		/// <summary>UniVerse.</summary>
		UNIVERSE,
		/// <summary>UniData.</summary>
		UNIDATA,
	}
}
