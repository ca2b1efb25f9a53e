/// <summary>
/// Three value kinds with fixed numbers: SINGLE 0, MV 1, SMV 2.
/// </summary>
internal enum U2DATATYPE
{
	SINGLE = 0,
	MV = 1,
	SMV = 2
}
