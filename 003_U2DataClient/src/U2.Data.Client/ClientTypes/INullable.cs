namespace U2.Data.ClientTypes
{
	/// <summary>
	/// A U2 client type value that may be null.
	/// </summary>
	public interface INullable
	{
		/// <summary>
		/// Gets whether the value is null.
		/// </summary>
		bool IsNull { get; }
	}
}
