namespace U2.Data.ClientTypes
{
	/// <summary>
	/// Rounding of decimal floating point values.
	/// </summary>
	public enum U2RoundingMode
	{
		HalfEven,
	}
}
