using System;
using U2.Data.Client;

namespace U2.Data.ClientTypes
{
/// <summary>
/// Represents a floating-point number within the range of -7.2E + 75 through 7.2E + 75 
/// to be stored in or retrieved from a data source.
/// </summary>
    public struct U2Real370 : INullable
    {
        private double m_value;
        private bool m_notNull; // false if null

       /// <summary>
       /// Parses a string representation of a Real370 value.
       /// </summary>
       /// <returns>Result of the parsing.</returns>
       /// <param name="szReal370"> string containing the Real370 constant</param>

        public static U2Real370 Parse(string szReal370) 
        {
            // parse to U2Real370
            if (szReal370 == null)
                throw ADP.ArgumentNull("szReal370");

            try
            {
                return (new U2Real370(Double.Parse(szReal370)));
            }
            catch(Exception e)
            {
                if (szReal370 == "Null")
                    return Null;

                if (e is FormatException)
                    throw ADP.TraceException(new U2FormatException());
                else
                    throw ADP.TraceException(e);
            }
        }       
 
        public U2Real370(double value)   
        {
            if (Double.IsNaN(value) || Double.IsInfinity(value))
                throw ADP.Overflow();
            m_value = value;
            m_notNull = true;
        }

        public double Value 
        {
            get 
            {
                if (!m_notNull)
                    throw ADP.TraceException(new U2NullValueException());
                else
                    return m_value;
            }
        }

        // INullable
        public bool IsNull => !m_notNull; 

        public static explicit operator double (U2Real370 source) 
        {
            return source.Value;
        }

      	public static implicit operator U2Real370 (double source) 
      	{
      		return new U2Real370(source);
      	}

		public override string ToString() 
		{
			if (!m_notNull)
				return "Null";
			
			return m_value.ToString();
		}

        public static readonly U2Real370 Null = new U2Real370();
        public static readonly U2Real370 Zero = new U2Real370(0.0);
        public static readonly U2Real370 MaxValue = new U2Real370(7.2e75);
        public static readonly U2Real370 MinValue = new U2Real370(-7.2e75);
    }
}
