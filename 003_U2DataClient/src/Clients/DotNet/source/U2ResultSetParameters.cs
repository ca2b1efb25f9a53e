namespace U2.Data.Client
{
	/// <summary>
	/// What deleting the current row of a result set (a positioned delete, WHERE CURRENT OF) sends: the
	/// statement, whether it is built again, and the command timeout.
	/// </summary>
	internal struct U2DeleteWcoParameters
	{
		internal int iSize;
		internal nint hStmt;
		internal int fRebuildStmt;
		internal int iCommandTimeout;
	}

	/// <summary>
	/// What executing a result set's statement sends: the statement and the command timeout.
	/// </summary>
	internal struct U2ExecResultSetParameters
	{
		internal int iSize;
		internal nint hStmt;
		internal int iCommandTimeout;
	}

	/// <summary>
	/// The statement that the parameters of an updatable record are built for.
	/// </summary>
	internal enum ParamsForOp
	{
		Insert,
		Update,
		Delete,
	}
}
