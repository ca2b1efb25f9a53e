using System.Data.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// Fills a DataSet from a U2 query and writes its changes back through the adapter's commands.
	/// </summary>
	public sealed class U2DataAdapter : DbDataAdapter
	{
		/// <summary>Creates an adapter with no commands.</summary>
		public U2DataAdapter()
		{
		}

		/// <summary>Creates an adapter that selects with a command.</summary>
		public U2DataAdapter(U2Command pSelectCommand)
		{
			SelectCommand = pSelectCommand;
		}

		/// <summary>Gets or sets the command that selects the rows.</summary>
		public new U2Command SelectCommand
		{
			get { return (U2Command)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}
	}
}
