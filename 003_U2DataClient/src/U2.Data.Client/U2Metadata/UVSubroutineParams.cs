using System;
using System.Collections.Generic;

using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the arguments of a cataloged UniVerse subroutine: &amp;MAP&amp; holds how many it takes (ARGS);
	/// each is an input/output string named Arg1, Arg2, ...
	/// </summary>
	internal class UVSubroutineParams : UVRoot
	{
		/// <summary>
		/// Gets the arguments natively: the ARGS field of the subroutine's &amp;MAP&amp; record.
		/// </summary>
		/// <param name="pUniSession">A connected session.</param>
		/// <param name="pU2Account">The account.</param>
		/// <param name="pSchema">The schema of the subroutine.</param>
		/// <param name="pU2Subroutine">The subroutine.</param>
		/// <param name="pMode">The access mode.</param>
		/// <returns>One U2SubroutineParams an argument.</returns>
		public List<U2SubroutineParams> GetSubroutineParams(UniSession pUniSession, U2Account pU2Account, string pSchema, U2Subroutine pU2Subroutine, U2AccessMode pMode)
		{
			UniFile lMap = pUniSession.CreateUniFile("&MAP&");
			// ARGS holds the argument count as text and is parsed in NewParams.
			string lArgs = lMap.ReadNamedField(pU2Subroutine.Name, "ARGS").StringValue;
			lMap.Close();
			return NewParams(pSchema, pU2Subroutine.Name, lArgs);
		}

		/// <summary>
		/// Gets the arguments over SQL: SELECT ARGS FROM &amp;MAP&amp; of the subroutine.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pU2Account">The account.</param>
		/// <param name="pSchema">The schema of the subroutine.</param>
		/// <param name="pU2Subroutine">The subroutine.</param>
		/// <param name="pMode">The access mode.</param>
		/// <returns>One U2SubroutineParams an argument.</returns>
		public List<U2SubroutineParams> GetSubroutineParams(U2Connection pCon, U2Account pU2Account, string pSchema, U2Subroutine pU2Subroutine, U2AccessMode pMode)
		{
			using (U2Command lU2Command = pCon.CreateCommand())
			{
				lU2Command.CommandText = "SELECT ARGS FROM &MAP& WHERE NAME = ?";
				// The name is bound as a parameter, so quotes in it need no escaping.
				lU2Command.Parameters.Add(new U2Parameter("name", pU2Subroutine.Name));
				// If no row matches, ExecuteScalar gives null and Convert.ToString turns it into
				// an empty string, which yields no arguments.
				return NewParams(pSchema, pU2Subroutine.Name, Convert.ToString(lU2Command.ExecuteScalar()));
			}
		}

		/// <summary>
		/// Gets the arguments of a subroutine over SQL, as the Entity Data Model designer lists them.
		/// </summary>
		public List<U2SubroutineParams> GetStoredProcedureParameter(U2Connection pCon, string pSchema, string pSubroutineName)
		{
			// Only the name is set, because that is all the SQL overload reads from the
			// subroutine.
			U2Subroutine lSubroutine = new U2Subroutine();
			lSubroutine.Name = pSubroutineName;
			return GetSubroutineParams(pCon, null, pSchema, lSubroutine, U2AccessMode.Uci);
		}

		private static List<U2SubroutineParams> NewParams(string pSchema, string pSubroutineName, string pArgs)
		{
			List<U2SubroutineParams> lParams = new List<U2SubroutineParams>();
			int lTotal;
			// If ARGS is empty, non-numeric or negative, lTotal ends up zero or below, so the loop
			// adds no arguments.
			int.TryParse(pArgs, out lTotal);
			// For example, ARGS "3" gives Arg1, Arg2 and Arg3 with ordinals 1 to 3, each with
			// Total 3.
			for (int i = 1; i <= lTotal; i++)
			{
				U2SubroutineParams lParam = new U2SubroutineParams();
				lParam.Schema = lParam.SchemaName = pSchema;
				lParam.StoredProcedure = lParam.SubroutineName = pSubroutineName;
				lParam.Name = lParam.ArgumentName = "Arg" + i;
				lParam.Ordinal = i;
				lParam.Total = lTotal;
				lParam.DataType = "VARCHAR";
				// The count says nothing about direction, so every argument is an input/output
				// VARCHAR.
				lParam.Mode = "INOUT";
				lParam.IsOutput = "Y";
				lParams.Add(lParam);
			}
			return lParams;
		}
	}
}
