namespace U2.Data.Client
{
	/// <summary>
	/// The list of column data descriptions that a native fetch fills: how many there are and where.
	/// </summary>
	internal struct U2UCDataInfoList
	{
		internal int iCount;
		/// <summary>
		/// Raw native address; this struct neither allocates nor frees it.
		/// </summary>
		internal nint pDataInfo;
	}
}
