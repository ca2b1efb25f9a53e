/*
 * Carries select-list errors with a Source naming the class and a numeric ErrorCode; only the
 * message constructor fills ErrorCode, by pulling it out of the text, so the other two
 * constructors leave it at 0.
 */
using System;

namespace U2.Data.Client.UO
{
    #region UniSelectListException class

    public sealed class UniSelectListException : System.ApplicationException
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

        public UniSelectListException()
        {
            this.Source = Environment.NewLine + "UniSelectList Class";
        }
        public UniSelectListException(string message)
            : base(message)
        {
            this.Source = Environment.NewLine + "UniSelectList Class";

            // Scans case-insensitively for every ErrorCode = value pattern, quoted or not. The
            // last match wins, and no match or a non-integer value gives -1; for example, a plain
            // message yields ErrorCode -1.
            System.Text.RegularExpressions.Regex myRegEx = new System.Text.RegularExpressions.Regex(
                                           @"ErrorCode\s*=\s*(?:""(?<1>[^""]*)""|(?<1>\S+))]",
                                           System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
            String AssignedValue = "-1";
            for (System.Text.RegularExpressions.Match myMatch = myRegEx.Match(message);
                myMatch.Success;
                myMatch = myMatch.NextMatch())
            {
                AssignedValue = myMatch.Groups[1].Value;
            }
            if (!int.TryParse(AssignedValue, out m_ErrorCode))
                m_ErrorCode = -1;
        }
        public UniSelectListException(String message, Exception inner)
            : base(message, inner)
        {
            this.Source = Environment.NewLine + "UniSelectList Class";
        }

    }
    #endregion
}
