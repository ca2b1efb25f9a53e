using System.Collections.Generic;

using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the cataloged subroutines of a UniData account. UniData keeps no &amp;MAP&amp; catalog that SQL or
	/// UniObjects can list, so, as GetSchema's Procedures collection on UniData, the list is empty.
	/// </summary>
	internal class UDSubroutine : UDRoot
	{
		/// <summary>
		/// Gets the subroutines natively (none are listed on UniData).
		/// </summary>
		public List<U2Subroutine> GetSubroutines(UniSession pUniSession, U2Account pU2Account, string pSchema, U2AccessMode pMode)
		{
			return new List<U2Subroutine>();
		}

		/// <summary>
		/// Gets the subroutines over SQL (none are listed on UniData).
		/// </summary>
		public List<U2Subroutine> GetSubroutines(U2Connection pCon, U2Account pU2Account, string pSchema, U2AccessMode pMode)
		{
			return new List<U2Subroutine>();
		}

		/// <summary>
		/// Gets the subroutines as the Entity Data Model designer lists them (none are listed on UniData).
		/// </summary>
		public List<U2Subroutine> GetStoredProcedures(U2Connection pCon)
		{
			return new List<U2Subroutine>();
		}

		/// <summary>
		/// Gets the subroutines of a schema as the Entity Data Model designer lists them (none are listed on UniData).
		/// </summary>
		public List<U2Subroutine> GetStoredProcedures(U2Connection pCon, string pSchema)
		{
			return new List<U2Subroutine>();
		}
	}
}
