using System.Data;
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

		/// <summary>Raised before a row's change is sent; a U2CommandBuilder writes the command here.</summary>
		public event U2RowUpdatingEventHandler RowUpdating;

		/// <summary>Gets or sets the command that selects the rows.</summary>
		public new U2Command SelectCommand
		{
			get { return (U2Command)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		/// <summary>Creates the arguments of the RowUpdating event.</summary>
		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow pRow, IDbCommand pCommand, StatementType pStatementType, DataTableMapping pTableMapping)
		{
			return new U2RowUpdatingEventArgs(pRow, pCommand, pStatementType, pTableMapping);
		}

		/// <summary>Raises the RowUpdating event.</summary>
		protected override void OnRowUpdating(RowUpdatingEventArgs pValue)
		{
			// A local copy, so a handler removed between the check and the call cannot null the
			// invocation.
			U2RowUpdatingEventHandler lHandler = RowUpdating;
			if (lHandler != null)
			{
				// The args come from CreateRowUpdatingEvent above, which builds
				// U2RowUpdatingEventArgs.
				lHandler(this, (U2RowUpdatingEventArgs)pValue);
			}
		}

		/// <summary>
		/// Fills a data set from the XML that the select command's query writes when run with TOXML:
		/// one table a record element, and one a multivalued association.
		/// </summary>
		public void FillWithTOXML(DataSet pDataSet)
		{
			U2Command lCommand = SelectCommand;
			string lCommandText = lCommand.CommandText;
			string lXml;
			try
			{
				// Appended only for this call. The finally restores the text even when execution
				// throws, so Fill and later calls see the original query.
				lCommand.CommandText = lCommandText + " TOXML";
				lXml = lCommand.ExecuteToXmlText();
			}
			finally
			{
				lCommand.CommandText = lCommandText;
			}
			// Parsed after the text is restored, so an XML error leaves the command unchanged.
			pDataSet.ReadXml(new System.IO.StringReader(lXml));
		}
	}
}
