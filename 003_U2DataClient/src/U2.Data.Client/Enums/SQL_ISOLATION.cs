namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The isolation levels a Ucinet connection sends to the server.
	/// </summary>
	public enum SQL_ISOLATION
	{
		SQL_TXN_CURRENT = 0,
		SQL_TXN_READ_UNCOMMITTED = 1,
		SQL_TXN_READ_COMMITTED = 2,
		SQL_TXN_REPEATABLE_READ = 4,
		SQL_TXN_SERIALIZABLE = 8,
	}
}
