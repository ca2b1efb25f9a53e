using System.Collections.Generic;

using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the arguments of a cataloged UniData subroutine; UniData lists no subroutines (see UDSubroutine),
	/// so none has listed arguments.
	/// </summary>
	internal class UDSubroutineParams : UDRoot
	{
		/// <summary>
		/// Gets the arguments natively (none on UniData).
		/// </summary>
		public List<U2SubroutineParams> GetSubroutineParams(UniSession pUniSession, U2Account pU2Account, string pSchema, U2Subroutine pU2Subroutine, U2AccessMode pMode)
		{
			return new List<U2SubroutineParams>();
		}

		/// <summary>
		/// Gets the arguments over SQL (none on UniData).
		/// </summary>
		public List<U2SubroutineParams> GetSubroutineParams(U2Connection pCon, U2Account pU2Account, string pSchema, U2Subroutine pU2Subroutine, U2AccessMode pMode)
		{
			return new List<U2SubroutineParams>();
		}

		/// <summary>
		/// Gets the arguments of a subroutine as the Entity Data Model designer lists them (none on UniData).
		/// </summary>
		public List<U2SubroutineParams> GetStoredProcedureParameter(U2Connection pCon, string pSchema, string pSubroutineName)
		{
			return new List<U2SubroutineParams>();
		}
	}
}
