using System;
using U2.Data.Client.U2Abstract;
using System.Text.RegularExpressions;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// The UniTransactionException class is used to return a
	/// specific error code for UniTransaction class.
	/// It does not contain its own error code.  See
	/// UniSession.GetError() or UniSession.GetErrorMessage() for Universe specific error messages.
	/// </summary>
	/// <example>
	/// This  example demonstrates how to use the UniTransaction
	/// and UniTransactionException objects to begin a transaction, catch the
	/// exception, and commit.
	/// <code>
	/// using System;
	///	using U2.Data.Client.UO;
	///	namespace U2.Data.Client.UO.Sample
	///	{
	///		class UniXMLException
	///		{
	///			public static void Main( string[] args )
	///			{
	///				UniSession session  = null;
	///				UniTransaction transaction = null;
	///				UniTransactionException tException = null;
	///					session = UniObjects.OpenSession( "MyUniObjectNode" );
	///				try
	///				{
	///					tException = new U2.Data.Client.UO.UniTransactionException();
	///					transaction = session.CreateUniTransaction();
	///					transaction.Begin();
	///
	///					// Begin a transaction
	///					Console.WriteLine( "The transaction has started." );
	///					throw tException;
	///				}
	///				catch (U2.Data.Client.UO.UniTransactionException e)
	///				{
	///					Console.WriteLine("Exception Message from the user-defined exception. \n"
	///					transaction.Commit();
	///					Console.WriteLine( "Transaction committed.");
	///				}
	///				finally
	///				{
	///					UniObjects.CloseSession( session );
	///				}
	///		}
	///	}
	/// </code>
	/// </example>
	public sealed class UniTransactionException : ApplicationException
	{
		//variable ErrorCode holds the integer value for UniTransaction errors.
		/// <summary>
		/// The integer value for UniTransaction error codes.
		/// </summary>
		private int m_ErrorCode;

		
		//END field ErrorCode



		/// <summary>
		/// Gets or sets the Errorcode for this error.
		/// </summary>
		/// <value>
		/// The value that holds the Errorcode.
		/// </value>
		/// <remarks>
		/// This Errorcode is only for UniTransaction and does not correspond
		/// to any Universe Error.  See UniSession.GetError() or
		/// UniSession.GetErrorMessage() for Universe specific error messages.
		/// </remarks>
		public int ErrorCode
		{
			get { return m_ErrorCode; }
			set { m_ErrorCode = value; }
		}// END Errorcode

		//END MEMBER OBJECT

		//CLASS METHODS

		//Default Constructor


		/// <summary>
		/// Creates an UniTransactionException object.
		/// </summary>
		public UniTransactionException()
		{
			// ErrorCode is left at 0 here. Only the message constructor falls back to -1 when no
			// code is found.
			Source = System.Environment.NewLine + "UniTransaction Class";
		}//END UniTransactionException

		
		/// <summary>
		/// Creates a UniTransactionException object using the specified
		/// message.
		/// </summary>
        /// <param name="message">
		/// The string value of the message to be added to the exception.
		/// </param>
		public UniTransactionException( string message ):base( message )
		{
			Source = System.Environment.NewLine + "UniTransaction Class";
			// Matches "ErrorCode=" followed by a quoted or bare value, which must be closed by a
			// literal "]". Case is ignored and spaces around "=" are allowed. A bare value cannot
			// contain whitespace, so "ErrorCode = 42]" gives "42".
			Regex r	= new Regex( "ErrorCode\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]",RegexOptions.IgnoreCase | RegexOptions.Multiline  );
			string returnValue = "-1";
			// Every match is visited and the last one wins, so "ErrorCode=3] ... ErrorCode=7]"
			// yields 7. A null message makes Regex.Match throw ArgumentNullException.
			for ( Match m = r.Match(message); m.Success; m = m.NextMatch() )
			{
				returnValue = m.Groups[1].Value;
			}
			// The "-1" default gives -1 when the message holds no code. A captured value that is
			// not an Int32 number, such as "abc" or a quoted empty value, throws FormatException
			// or OverflowException out of the constructor.
			m_ErrorCode = Convert.ToInt32( returnValue );
		}//END UniTransactionException( message )

		/// <summary>
		/// Creates an UniTransactionException object using the specified
		/// message and exception object.
		/// </summary>
        /// <param name="message">
		/// The string value of the message to be added to the exception.
		/// </param>
		/// <param name="inner">
		/// The exception object.
		/// </param>
		public UniTransactionException( string message, Exception inner ):base( message, inner )
		{
			// The message is not parsed here, so ErrorCode stays 0.
			Source = System.Environment.NewLine + "UniTransaction Class";
		}//END UniTransactionException( message, inner )
	}
}
