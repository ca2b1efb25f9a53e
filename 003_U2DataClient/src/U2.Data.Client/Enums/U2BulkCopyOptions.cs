using System;

namespace U2.Data.Client
{
	/// <summary>
	/// Options of a bulk copy.
	/// </summary>
	[Flags]
	public enum U2BulkCopyOptions
	{
		Default = 0,
		KeepIdentity = 1,
	}
}
