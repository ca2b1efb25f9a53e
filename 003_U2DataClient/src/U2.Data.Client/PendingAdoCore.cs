namespace U2.Data.Client
{
	// The members of the ADO.NET core classes that the UniObjects files (UniSession, UniFile, U2Helper) use,
	// declared here only until those classes build: U2Connection's own two files, DBCWrapper
	// (u2/cs/Uci/UciInterface/U2Connection.cs) and U2Command then take their place and this file goes.

	public sealed partial class U2Connection
	{
		internal U2PoolManager.U2ConnSettings _connSettings = new U2PoolManager.U2ConnSettings();
		internal DBCWrapper _dbcWrapper;
	}

	internal sealed class DBCWrapper
	{
		internal bool _bIsNativeConnection;
	}

	public sealed class U2Command
	{
		public U2Connection Connection { get; set; }
	}
}
