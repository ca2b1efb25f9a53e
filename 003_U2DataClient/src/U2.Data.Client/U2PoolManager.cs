namespace U2.Data.Client
{
	/// <summary>
	/// The connection pool of U2Connection. So far it holds only the connection settings that the
	/// UniObjects classes read; the pool itself comes with the ADO.NET core.
	/// </summary>
	internal sealed class U2PoolManager
	{
		/// <summary>
		/// The settings of a connection, parsed from its connection string.
		/// </summary>
		internal class U2ConnSettings
		{
			internal bool _bIsTerminalServer;
			internal bool _bSessionIDAsIPAddress;
			internal bool _AllowNonExistentID;
		}
	}
}
