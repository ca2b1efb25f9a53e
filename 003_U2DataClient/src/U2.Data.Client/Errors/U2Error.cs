using System;

namespace U2.Data.Client
{
	/// <summary>
	/// One error or warning the server or the provider reports.
	/// </summary>
	[Serializable]
	public sealed class U2Error
	{
		private readonly string m_Message;
		private readonly string m_SqlState;
		private readonly int m_NativeError;

		internal U2Error(string message, string state, int nativeError)
		{
			m_Message = message;
			m_SqlState = state;
			m_NativeError = nativeError;
		}

		/// <summary>
		/// Gets the text of the error.
		/// </summary>
		public string Message
		{
			get
			{
				return m_Message;
			}
		}

		/// <summary>
		/// Gets the SQLSTATE (or the source) of the error.
		/// </summary>
		public string SQLState
		{
			get
			{
				return m_SqlState;
			}
		}

		/// <summary>
		/// Gets the server's error number.
		/// </summary>
		public int NativeError
		{
			get
			{
				return m_NativeError;
			}
		}

		/// <summary>
		/// Returns the text of the error.
		/// </summary>
		public override string ToString()
		{
			return m_Message;
		}
	}
}
