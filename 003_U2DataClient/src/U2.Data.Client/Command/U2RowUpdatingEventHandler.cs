namespace U2.Data.Client
{
	/// <summary>
	/// Handles the RowUpdating event of a U2DataAdapter.
	/// </summary>
	public delegate void U2RowUpdatingEventHandler(object sender, U2RowUpdatingEventArgs e);
}
