namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The states of a Ucinet statement.
	/// </summary>
	internal enum States
	{
		STATE0,
		STATE1,
		STATE2,
		STATE3,
		STATE4,
	}
}
