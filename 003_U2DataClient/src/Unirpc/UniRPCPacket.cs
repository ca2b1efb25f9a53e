namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// One direction of a UniRPC connection: the message that is written before a call (OutPacket)
	/// or read back after it (InPacket).
	/// </summary>
	internal sealed class UniRPCPacket
	{
		private readonly UniRPCPMessage m_UniRPCPMessage = new UniRPCPMessage();

		/// <summary>
		/// Gets the message of the packet.
		/// </summary>
		public UniRPCPMessage UniRPCPMessage
		{
			get
			{
				return m_UniRPCPMessage;
			}
		}
	}
}
