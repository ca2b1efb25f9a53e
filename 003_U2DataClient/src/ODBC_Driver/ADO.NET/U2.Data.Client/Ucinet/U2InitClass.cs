namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// What a Ucinet connection is created with: the database type and whether to use IPv6.
	/// </summary>
	public sealed class U2InitClass
	{
		/// <summary>Gets or sets the database type.</summary>
		public U2DatabaseType U2DatabaseType { get; set; }
		/// <summary>Gets or sets whether the connection uses IPv6.</summary>
		public bool UseIPv6 { get; set; }
	}
}
