namespace U2.Data.Client
{
	/// <summary>
	/// Handles the rows-copied event of a U2BulkCopy, raised every NotifyAfter rows.
	/// </summary>
	public delegate void U2RowsCopiedEventHandler(object sender, U2RowsCopiedEventArgs e);
}
