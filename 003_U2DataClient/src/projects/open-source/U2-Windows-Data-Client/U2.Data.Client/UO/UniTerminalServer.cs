namespace U2.Data.Client.UO
{
	/// <summary>
	/// Finds the address of a Remote Desktop (terminal server) client, which the login sends in place of the local address.
	/// </summary>
	internal static class UniTerminalServer
	{
		/// <summary>
		/// Returns the client's address as the login sends it, or -1 when the program does not run in a
		/// terminal server session (always so outside Windows Remote Desktop, which this build does not target).
		/// </summary>
		internal static int GetClientIPAddressTerminalServer(out string pClientIPAddress, bool pSessionIDAsIPAddress)
		{
			pClientIPAddress = string.Empty;
			return -1;
		}
	}
}
