using System;
using System.Text.RegularExpressions;

namespace U2.Data.Client.UO {
	/// <summary>
	/// The UniException type encapulates any errors which occur
	/// in the course of using the UniData Pimary Intelligence net
	/// or COM server.
	/// </summary>
	public sealed class UniDataSetException : ApplicationException {
		int m_ErrorCode;
		/// <summary>
		/// This field holds the error code from the U2 error message.
		/// </summary>
		public int ErrorCode {
			get {
				return m_ErrorCode;
			}
			set {
				m_ErrorCode = value;
			}
		}


		/// <summary>
		/// The default constructor for the UniException class.
		/// </summary>
		public UniDataSetException() {
			// The leading newline puts the class name on its own line when Source is appended to
			// "Source:" in the set's error messages.
			Source = Environment.NewLine + "UniDataSet Class";
		}

		/// <summary>
		/// This constructor can be called with the message parameter to set the
		/// text of the exception.
		/// </summary>
		/// <param name="message">
		/// Parameter of type string containing the text of the exception.
		/// </param>
		public UniDataSetException(string message) : base(message) {
			/* Check to see if the error condition has an error code. If it does
			 * then we parse the error code out and set the ErrorCode field. We
			 * need to do this because the ASP.Net exception model does not appear
			 * to work very well with COM objects.                              */
			Source = Environment.NewLine + "UniDataSet Class";
			// This captures the value after "ErrorCode=", either quoted or as a bare token, when
			// it is followed by ']'. The loop keeps the last match. For example,
			// "[ErrorCode=30001]" yields 30001.
			System.Text.RegularExpressions.Regex myregex = new Regex(@"ErrorCode\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))]"
			                                                         , RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match myregexMatch;
			string strData = "-1";
			myregexMatch = myregex.Match(message);
			while(myregexMatch.Success == true) {
				strData = myregexMatch.Groups[1].Value;
				myregexMatch = myregexMatch.NextMatch();
			}
			// When nothing matches, or the value is not an integer, ErrorCode is -1.
			if(!int.TryParse(strData, out m_ErrorCode)) {
				m_ErrorCode = -1;
			}
		}

		/// <summary>
		/// This constructor takes two parameters. One is the text of the
		/// error message, the other is the inner exception.
		/// </summary>
		/// <param name="message">
		/// A string containing the text of the error message.
		/// </param>
		/// <param name="inner">
		/// An exception specifying the inner exception
		/// </param>
		public UniDataSetException(string message,Exception inner) : base(message,inner) {
			// This overload does not parse the message, so ErrorCode stays 0.
			Source = Environment.NewLine + "UniDataSet Class";
		}
	}
}
