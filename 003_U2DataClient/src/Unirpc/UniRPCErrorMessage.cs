namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// Gives the text of the UniRPC layer's error codes (81000 and up).
	/// </summary>
	internal static class UniRPCErrorMessage
	{
		/// <summary>
		/// Returns the message for a UniRPC error code.
		/// </summary>
		internal static string GetErrorMessage(int anErrorCode)
		{
			string errorMessage = "[U2][UNIRPC][ErrorCode=" + anErrorCode.ToString() + "] ";
			switch (anErrorCode)
			{
				case 81002:
					errorMessage += "The connection stream is not available";
					break;
				case 81004:
					errorMessage += "Invalid argument index or type in the packet";
					break;
				case 81009:
					errorMessage += "Error reading or writing the packet";
					break;
				case 81010:
					errorMessage += "Invalid argument position in the packet";
					break;
				case 81026:
					errorMessage += "Compression is not supported";
					break;
				default:
					errorMessage += "Unknown UniRPC error";
					break;
			}
			return errorMessage;
		}
	}
}
