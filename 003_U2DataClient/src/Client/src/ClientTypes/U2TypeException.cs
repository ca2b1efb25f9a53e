namespace U2.Data.ClientTypes
{
    using System;
    using U2.Data.Client;
       /// <summary>
       /// Base class exception that represents an error that occurred during an operation on the data source. 
       /// </summary>
       
    public class U2TypeException : System.SystemException
    {
        internal U2TypeException(string message) : base(message)
        {
        }
    }
                
       /// <summary> 
       /// The exception that is thrown when trying to set an ADOType structure to null in a NOT NULL situation.
       /// </summary>
       
    public class U2NullValueException : U2TypeException
    {
        internal U2NullValueException() : base(Res.GetString("U2Types_NullValue"))
        {
        }

        internal U2NullValueException(string message) : base(message)
        {
        }
    }
	
	
		/// <summary>
		/// The exception that is thrown when trying to assign a value in destination of length n to a source in length greater that the n. 
		/// An example of this situation is when a variable length type is being assigned to fixed length type.
		/// </summary>
		
    public class U2TruncateException : U2TypeException
    {
        internal U2TruncateException() : base(Res.GetString("U2Types_TruncateValue"))
        {
        }

        internal U2TruncateException(string message) : base(message)
        {
        }
} 
	
		/// <summary>
		/// The exception that is thrown when trying to assign some value that is not a valid string presentation.
		/// </summary> 
		    public class U2FormatException : U2TypeException
    {
        internal U2FormatException() : base(Res.GetString("U2Types_InvalidFormat"))
        {
        }

        internal U2FormatException(string message) : base(message)
        {
        }
    }
}
