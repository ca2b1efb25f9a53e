/*
 * Exception for UniFile operations that sets Source and, when built from a message alone, pulls a
 * numeric error code out of that message.
 */
using System;
using System.Text.RegularExpressions;

namespace U2.Data.Client.UO
{
    /// <summary>
    /// UniFile 异常类
    /// </summary>
    public class UniFileException : ApplicationException
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        private int m_ErrorCode;

        public int ErrorCode
        {
            get { return m_ErrorCode; }
            set { m_ErrorCode = value; }
        }

        public UniFileException()
        {
            Source = "UniFile Class";
        }

        public UniFileException(string message)
            : base(message)
        {
            Source = "UniFile Class";
            // Matches ErrorCode=value] with the value quoted or a run of non-space characters; for
            // "[ErrorCode=30]" group 1 is 30.
            Regex errorCode = new Regex("ErrorCode\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]"
                , RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Match match;
            string temp = "-1";
            // The last match wins and -1 stays when none is found; non-numeric text makes
            // Convert.ToInt32 throw.
            for (match = errorCode.Match(message); match.Success; match = match.NextMatch())
            {
                temp = match.Groups[1].Value;
            }
            m_ErrorCode = Convert.ToInt32(temp);
        }

        public UniFileException(string message, Exception inner)
            : base(message, inner)
        {
            // The message is not parsed here, so ErrorCode stays 0 unless set.
            Source = "UniFile Class";
        }
    }
}
