namespace U2.Data.Client
{
	/// <summary>
	/// The client information (user, workstation, application, accounting) a connection sends to the server:
	/// the bits of bitMask name the items that were set.
	/// </summary>
	internal struct U2NmpSetiInfo
	{
		/// <summary>
		/// Each set bit marks one item as set, so zero means none was set.
		/// </summary>
		internal int bitMask;
	}
}
