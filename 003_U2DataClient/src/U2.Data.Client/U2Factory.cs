using System.Data.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// The provider factory of the U2 data provider: it creates its connections, commands, parameters and connection string builders.
	/// </summary>
	public sealed class U2Factory : DbProviderFactory
	{
		/// <summary>The one instance of the factory.</summary>
		public static readonly U2Factory Instance = new U2Factory();

		/// <summary>
		/// Private, so Instance stays the only factory. DbProviderFactories finds a provider's
		/// factory through that public static Instance field.
		/// </summary>
		private U2Factory()
		{
		}

		/// <summary>Creates a U2Connection.</summary>
		public override DbConnection CreateConnection()
		{
			return new U2Connection();
		}

		/// <summary>Creates a U2Command.</summary>
		public override DbCommand CreateCommand()
		{
			return new U2Command();
		}

		/// <summary>Creates a U2Parameter.</summary>
		public override DbParameter CreateParameter()
		{
			return new U2Parameter();
		}

		/// <summary>Creates a U2ConnectionStringBuilder.</summary>
		public override DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new U2ConnectionStringBuilder();
		}
	}
}
