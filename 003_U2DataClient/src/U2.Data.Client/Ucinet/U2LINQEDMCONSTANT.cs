using System;

namespace U2.Data.Client.Ucinet {
	/// <summary>
	/// LINQ EDM Constant
	/// </summary>
	sealed class U2LINQEDMCONSTANT {
		/// <summary>		
		/// ALRALOR LINQ EDM SQL GET TABLES
		/// </summary>
		internal const String TABLES                  = "LINQ EDM ALRALOR GET TABLES";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET VIEWS
		/// </summary>
		internal const String VIEWS = "LINQ EDM ALRALOR GET VIEWS";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET PROCEDURES
		/// </summary>
		internal const String PROCEDURES = "LINQ EDM ALRALOR GET PROCEDURES";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET FUNCTIONS
		/// </summary>
		internal const String FUNCTIONS = "LINQ EDM ALRALOR GET FUNCTIONS";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET COLUMNS TABLES
		/// </summary>
		internal const String TABLES_COLUMNS = "LINQ EDM ALRALOR GET COLUMNS_TABLES";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET COLUMNS VIEWS
		/// </summary>
		internal const String VIEWS_COLUMNS = "LINQ EDM ALRALOR GET COLUMNS_VIEWS";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET PARAMETERS PROCEDURES
		/// </summary>
		internal const String PROCEDURES_PARAMETERS = "LINQ EDM ALRALOR GET PARAMETERS_PROCEDURES";

		/// <summary>
		///  ALRALOR LINQ EDM SQL GET PARAMETERS FUNCTIONS
		/// </summary>
		internal const String FUNCTIONS_PARAMETERS = "LINQ EDM ALRALOR GET PARAMETERS_FUNCTIONS";

		/// <summary>
		/// DeleteRule
		/// </summary>
		internal const String REFERENCES = "DeleteRule";
	}
}
