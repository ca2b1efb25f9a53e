namespace U2.Data.Client.UO
{
	/// <summary>
	/// The default U2 mark bytes, before a session's NLS map replaces them.
	/// defaultMarkArray is ordered item, field, value, subvalue, text mark, SQL null.
	/// </summary>
	internal static class UniTokens
	{
		internal const byte IM_CHAR = 0xFF;
		internal const byte FM_CHAR = 0xFE;
		internal const byte VM_CHAR = 0xFD;
		internal const byte SVM_CHAR = 0xFC;
		internal const byte TM_CHAR = 0xFB;
		internal const byte SQLNULL_CHAR = 0x80;

		internal static readonly byte[] defaultMarkArray = { IM_CHAR, FM_CHAR, VM_CHAR, SVM_CHAR, TM_CHAR, SQLNULL_CHAR };
	}
}
