using System;
using U2.Data.Client.U2Abstract;
using System.Text.RegularExpressions; //Matching Patterns

namespace U2.Data.Client.UO
{
	/// <summary>
	/// The UniXMLException class is used to return a specific
	/// error code for UniXML class operations.  It does not
	/// contain its own error code.  Please see UniSession.GetError()
	/// or UniSession.GetErrorMessage() for Universe application
	/// specific error messages.
	/// </summary>
	/// <example>
	///	 This  example demonstrates how to use the UniXML and 
	///	 UniXMLException objects to obtain information about the
	///	 VOC file, create a Message Box to display its properties,
	///	 and catch any potential Exceptions returned by : class UniXMLException
	/// </example>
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
	///				UniXML txml     = null;
	///				UniFile voc   = null;
	///				try
	///				{
	///					session = UniObjects.OpenSession( "MyUniObjectNode" );
	///					txml = new U2.Data.Client.UO.UniXML();
	///					voc = session.CreateUniFile( "VOC" );
	///					txml.GenerateXML( voc.ToString() ,"EDT");// Will cause an exception because VOC is not MTField
	///					Console.Write( "\n***** Columns in VOC *****\n"
	///						+ "XML string: " + txml.XMLString   + "\n"
	///						+ "XML schema: " + txml.XSDString   + "\n"
	///						+ "Error code: " + txml.Errcode     + "\n"
	///						+ "Error message: " + txml.Errmsg   + "\n");
	///				}
	///				catch ( U2.Data.Client.UO.UniXMLException x)
	///				{
	///					user.ErrorMessageBox( x.getMessage(), "Exception Caught" );
	///				}
	///				finally
	///				{
	///					UniObjects.CloseSession( session );
	///				}
	///		}
	///	}
	/// </code>
	public sealed class UniXMLException : ApplicationException
	{
		//variable m_ErrorCode holds the integer value for UniXML errors.
		/// <summary>
		/// The integer value for UniXML error codes.
		/// </summary>
		private int m_ErrorCode;

		
		//END field m_ErrorCode



		/// <summary>
		/// Gets or sets the Errorcode for this error.
		/// </summary>
		/// <value>
		/// The value that holds the Errorcode.
		/// </value>
		/// <remarks>
		/// This Errorcode is only for UniXML and doesn't correspond
		/// to any Universe or MTField error.  See 
		/// UniSession.GetError() or UniSession.GetErrorMessage() 
		/// for more information.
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
		/// Creates an UniXMLException object.
		/// </summary>
		public UniXMLException()
		{
			// ErrorCode keeps its default of 0. Only the message-only constructor parses a code
			// and falls back to -1.
			Source = System.Environment.NewLine + "UniXML Class";
		}//END UniXMLException
		

		/// <summary>
		/// Creates an UniXMLException object using the specified
		/// message.
		/// </summary>
        /// <param name="message">
		/// The string value of the message to be added to the exception.
		/// </param>
		public UniXMLException( string message ):base( message )
		{
			Source = System.Environment.NewLine + "UniXML Class";
			// Looks for ErrorCode=value] without regard to case, with optional spaces around "=".
			// A quoted value takes everything up to the next double quote. A bare value takes
			// non-whitespace up to the last "]" before a space. Example: 'errorcode = "12"]' gives
			// "12".
			Regex r	= new Regex( "ErrorCode\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))]",RegexOptions.IgnoreCase | RegexOptions.Multiline  );
			string returnValue = "-1";
			// Later matches overwrite earlier ones, so only the final ErrorCode entry in the
			// message counts. Passing null as the message makes Regex.Match throw
			// ArgumentNullException.
			for ( Match m = r.Match(message); m.Success; m = m.NextMatch() )
			{
				returnValue = m.Groups[1].Value;
			}
			// Without a match the result is -1. The capture is parsed as a 32-bit integer, so a
			// non-numeric or out-of-range value throws FormatException or OverflowException, and
			// no exception object is created.
			m_ErrorCode = Convert.ToInt32( returnValue );
		}//END UniXMLException( message )

		
		/// <summary>
		/// Creates an UniXMLException object using the specified
		/// message and exception.
		/// </summary>
        /// <param name="message">
		/// The string value of the message to be added to the exception.
		/// </param>
		/// <param name="inner">
		/// The Exception object.
		/// </param>
		public UniXMLException( string message, Exception inner ):base( message, inner )
		{
			// The message is not scanned here, so ErrorCode is 0 unless it is set later through
			// the property.
			Source = System.Environment.NewLine + "UniXML Class";
		}//END UniXMLException( message, inner )
	}
}
