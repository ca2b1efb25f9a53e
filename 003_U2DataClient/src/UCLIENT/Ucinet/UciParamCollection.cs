using System.Collections.Generic;

namespace U2.Data.Client.Ucinet
{
	/// <summary>
	/// The parameters of a UciStatement, in the order they are bound.
	/// </summary>
	public sealed class UciParamCollection : List<UciParameter>
	{
		/// <summary>
		/// Returns the parameter with the number given, or null.
		/// </summary>
		public UciParameter FindUciParameter(int pParameterNumber)
		{
			return Find(p => p.ParameterNumber == pParameterNumber);
		}
	}
}
