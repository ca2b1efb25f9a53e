using System;

namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// The UniRPCConnectionException is thrown when the connection to the server cannot be made, or fails during a call.
	/// </summary>
	public class UniRPCConnectionException : Exception
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public UniRPCConnectionException(string aMessage) : base(aMessage)
		{
		}

		/// <summary>
		/// Creates the exception with a message and the exception that caused it.
		/// </summary>
		public UniRPCConnectionException(string aMessage, Exception anInnerException) : base(aMessage, anInnerException)
		{
		}
	}
}
