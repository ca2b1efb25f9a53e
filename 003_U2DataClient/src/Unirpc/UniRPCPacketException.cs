using System;

namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// The UniRPCPacketException is thrown when a UniRPC packet cannot be built, read, sent or received.
	/// </summary>
	public class UniRPCPacketException : Exception
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public UniRPCPacketException(string aMessage) : base(aMessage)
		{
		}

		/// <summary>
		/// Creates the exception with a message and the exception that caused it.
		/// </summary>
		public UniRPCPacketException(string aMessage, Exception anInnerException) : base(aMessage, anInnerException)
		{
		}
	}
}
