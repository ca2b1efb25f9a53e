using System;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// The UniSessionException is thrown when a UniSession cannot connect, or a call made through it fails.
	/// </summary>
	public sealed class UniSessionException : ApplicationException
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public UniSessionException(string aMessage) : base(aMessage)
		{
		}
	}
}
