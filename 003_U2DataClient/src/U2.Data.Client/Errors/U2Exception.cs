/*
 * Wraps the errors of a failed call in a DbException. Its message joins the errors' texts line by
 * line or, when there are none, falls back to the return code's name, and its HResult is the first
 * error's native number.
 */
using System;
using System.Data.Common;
using System.Text;

namespace U2.Data.Client
{
	/// <summary>
	/// The exception thrown when the server or the provider reports an error.
	/// </summary>
	[Serializable]
	public class U2Exception : DbException
	{
		private readonly U2ErrorCollection m_Errors;

		internal U2Exception(U2ErrorCollection errors, U232.RETCODE retcode) : this(errors, retcode, null, null)
		{
		}

		/// <summary>
		/// A non-null message replaces the text built from the errors.
		/// </summary>
		internal U2Exception(U2ErrorCollection errors, U232.RETCODE retcode, string message, Exception innerException)
			: base(message ?? BuildMessage(errors, retcode), innerException)
		{
			m_Errors = errors;
			if (errors != null && errors.Count > 0)
			{
				// With no errors, HResult keeps DbException's default.
				HResult = errors[0].NativeError;
			}
		}

		/// <summary>
		/// Gets the errors the call reported.
		/// </summary>
		public U2ErrorCollection Errors
		{
			get
			{
				return m_Errors;
			}
		}

		private static string BuildMessage(U2ErrorCollection errors, U232.RETCODE retcode)
		{
			StringBuilder lMessage = new StringBuilder();
			if (errors != null)
			{
				foreach (U2Error lError in errors)
				{
					if (lMessage.Length > 0)
					{
						lMessage.Append(Environment.NewLine);
					}
					lMessage.Append(lError.Message);
				}
			}
			// Errors "A" and "B" give "A", a newline, then "B". With no errors, RETCODE.ERROR
			// gives "ERROR".
			return lMessage.Length > 0 ? lMessage.ToString() : U232.ConvertRetcodeToString(retcode);
		}
	}
}
