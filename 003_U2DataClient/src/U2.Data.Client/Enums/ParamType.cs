namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The direction of a Ucinet parameter.
	/// </summary>
	internal enum ParamType
	{
		SQL_PARAM_INPUT = 1,
		SQL_PARAM_INPUT_OUTPUT = 2,
		SQL_PARAM_OUTPUT = 4,
	}
}
