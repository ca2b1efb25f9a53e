using System;

namespace U2.Data.Client
{
	/// <summary>
	/// Handles the InfoMessage event of a U2Connection.
	/// </summary>
	public delegate void U2InfoMessageEventHandler(object sender, U2InfoMessageEventArgs e);

	/// <summary>
	/// The warnings or messages that the server sent with a successful call.
	/// </summary>
	public sealed class U2InfoMessageEventArgs : EventArgs
	{
		private readonly U2ErrorCollection m_Errors;

		internal U2InfoMessageEventArgs(U2ErrorCollection pErrors)
		{
			m_Errors = pErrors;
		}

		/// <summary>Gets the messages.</summary>
		public U2ErrorCollection Errors
		{
			get { return m_Errors; }
		}

		/// <summary>Gets the text of the messages.</summary>
		public string Message
		{
			get
			{
				string lMessage = string.Empty;
				foreach (U2Error lError in m_Errors)
				{
					// Messages are joined with Environment.NewLine, with none before the first.
					// Two messages "a" and "b" give "a" + NewLine + "b"; an empty collection gives
					// an empty string.
					lMessage += (lMessage.Length > 0 ? Environment.NewLine : string.Empty) + lError.Message;
				}
				return lMessage;
			}
		}

		/// <summary>Returns the text of the messages.</summary>
		public override string ToString()
		{
			return Message;
		}
	}
}
