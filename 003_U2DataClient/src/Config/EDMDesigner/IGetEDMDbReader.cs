using System.Data.Common;

namespace U2.Data.Client.EDMDesigner
{
	/// <summary>
	/// Reads the rows an Entity Data Model designer asks for with a command (tables, columns, keys, subroutines).
	/// </summary>
	internal interface IGetEDMDbReader
	{
		/// <summary>
		/// Runs the designer's command and returns its rows.
		/// </summary>
		DbDataReader GetDbDataReader(U2Command pCmd);
	}
}
