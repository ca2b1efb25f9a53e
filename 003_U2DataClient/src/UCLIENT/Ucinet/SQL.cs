namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The SQL names of the Ucinet layer.
	/// </summary>
	public static class SQL
	{
		/// <summary>
		/// The isolation levels by their SQL names (the values of the SQL_TXN ones).
		/// </summary>
		public enum SQL_ISOLATION
		{
			READ_UNCOMMITTED = 1,
			READ_COMMITTED = 2,
			REPEATABLE_READ = 4,
			SERIALIZABLE = 8,
		}
	}
}
