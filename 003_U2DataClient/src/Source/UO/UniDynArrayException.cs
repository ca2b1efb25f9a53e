/*
 * Exception whose three constructors all set Source to the fixed label "UniDynArray Class". Only
 * the message constructor fills ErrorCode, by parsing an ErrorCode=...] tag out of the text; the
 * other two leave it at 0.
 */
using System;
using System.Text.RegularExpressions;


namespace U2.Data.Client.UO
{
	public sealed class UniDynArrayException : System.ApplicationException 
	{
		private int m_ErrorCode;
		public int ErrorCode 
		{
			get 
			{
				return m_ErrorCode;
			}
			set 
			{
				m_ErrorCode = value;
			}
		}

		
		public UniDynArrayException() : base() 
		{
			this.Source = "UniDynArray Class";
		}

		public UniDynArrayException(string message) : base(message) 
		{
			this.Source = "UniDynArray Class";

			Regex r = new Regex(@"ErrorCode\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			Match m;

			string errorCode = "-1";
			
			for (m = r.Match(message); m.Success; m = m.NextMatch()) 
			{
				errorCode = m.Groups[1].Value;
			}

			// TryParse writes 0 when it fails, so -1 is restored. For example, "[ErrorCode=abc]"
			// gives -1, and a message with no tag keeps the "-1" default.
			if (!int.TryParse(errorCode, out m_ErrorCode))
				m_ErrorCode = -1;
		}

		public UniDynArrayException(string message, Exception inner) : 
			base(message, inner)
		{
			this.Source = "UniDynArray Class";
		}

	}
}
