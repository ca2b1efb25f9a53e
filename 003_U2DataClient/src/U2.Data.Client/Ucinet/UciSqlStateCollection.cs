/*
 * Builds a lookup table for error reporting that maps each symbolic "SS_" name to a UciSqlState
 * pairing a SQLSTATE with an ODBC code. The constructor chooses a fill method by database type.
 * Universe and Unidata both reach the same FillSqlState, so their tables hold the same entries,
 * and any other type leaves the collection empty. Because the base is SortedList, entries are kept
 * ordered by key no matter the order they are added in. Keys must be unique, while the stored code
 * pairs may repeat.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace U2.Data.Client.Ucinet  { 
	/// <summary>
	/// SortedList of SQL State
	/// </summary>
	internal class UciSqlStateCollection : SortedList<String,UciSqlState> {

		/// <summary>
		/// The table is filled only here, during construction. A type other than Universe or
		/// Unidata yields Count == 0, so reading any name through the indexer would then throw
		/// KeyNotFoundException.
		/// </summary>
		public UciSqlStateCollection(U2DatabaseType pType) {
			// The enum is compared for equality, so only these two exact values fill the table.
			if (pType == U2DatabaseType.Universe)
				FillUniverseSqlState();
			else if (pType == U2DatabaseType.Unidata)
				this.FillUnidataSqlState();
		}

		/// <summary>
		/// Both this method and FillUnidataSqlState delegate to FillSqlState, so an entry meant
		/// only for Universe would be added here after that call, leaving the shared list common to
		/// both types.
		/// </summary>
		private void FillUniverseSqlState() { 

			this.FillSqlState();

		}

		/// <summary>
		/// Each pair of lines creates a fresh UciSqlState and adds it under its name.
		/// SortedList.Add throws ArgumentException when the name is already present, so a repeated
		/// key here would make the constructor fail, while repeated SQLSTATE or ODBC values are
		/// accepted.
		/// </summary>
		private void FillSqlState() {
			// This variable is only a temporary. Every entry gets its own new instance, so no two
			// keys share one object even when their codes match.
			UciSqlState lState;

			// Entries may be written in any order, because SortedList inserts each one at its
			// sorted key position. For example, enumeration yields SS_1NF_CONN before SS_BAD_DATA,
			// since '1' sorts before 'B', even though SS_BAD_DATA is added first.
			lState = new UciSqlState("00000","ODB930000");
			base.Add("SS_SUCCESS"				,lState);

			lState = new UciSqlState("01002","ODB930001");	
			base.Add("SS_DISCONNECT_ERR"		,lState);	

			lState = new UciSqlState("08002","ODB930002");	
			base.Add("SS_ALREADY_CONNECTED"		,lState);	

			lState = new UciSqlState("08003","ODB930003");	
			base.Add("SS_NOT_CONNECTED"			,lState);	

			lState = new UciSqlState("S1090","ODB930004");	
			base.Add("SS_INVALID_LENGTH"		,lState);	

			lState = new UciSqlState("07006","ODB930005");	
			base.Add("SS_RESTRICTED_DATA"		,lState);	

			lState = new UciSqlState("IM002","ODB930006");	
			base.Add("SS_NO_DSN"				,lState);	

			lState = new UciSqlState("24000","ODB930007");	
			base.Add("SS_INVALID_CURSOR"		,lState);	

			lState = new UciSqlState("22001","ODB930008");	
			base.Add("SS_STRING_TRUNCATED"		,lState);	

			lState = new UciSqlState("22003","ODB930009");	
			base.Add("SS_OUT_OF_RANGE"			,lState);	

			lState = new UciSqlState("07001","ODB930010");	
			base.Add("SS_INSUFF_PARAMS"			,lState);	

			lState = new UciSqlState("S1010","ODB930011");	
			base.Add("SS_FUNC_SEQ_ERR"			,lState);	

			lState = new UciSqlState("01004","ODB930012");	
			base.Add("SS_DATA_TRUNC"			,lState);	

			lState = new UciSqlState("S1002","ODB930013");	
			base.Add("SS_INVALID_COLUMN"		,lState);	

			lState = new UciSqlState("IM001","ODB930014");	
			base.Add("SS_NOT_SUPPORTED"			,lState);	

			lState = new UciSqlState("S1012","ODB930015");	
			base.Add("SS_INVALID_XACT_CODE"		,lState);	

			lState = new UciSqlState("S1C00","ODB930016");	
			base.Add("SS_NOT_CAPABLE"			,lState);	

			lState = new UciSqlState("25000","ODB930017");	
			base.Add("SS_INVALID_XACT_STATE"	,lState);	

			lState = new UciSqlState("IM999","ODB930018");	
			base.Add("SS_BAD_NET"				,lState);	

			lState = new UciSqlState("IM998","ODB930019");	
			base.Add("SS_CFGFILE_ERR"			,lState);	

			lState = new UciSqlState("IM997","ODB930020");	
			base.Add("SS_ILL_CFG_OPTION"		,lState);	

			lState = new UciSqlState("08001","ODB930021");	
			base.Add("SS_MW_CNCT_FAIL"			,lState);	

			lState = new UciSqlState("IM995","ODB930022");	
			base.Add("SS_MW_BAD_CNCT_PARAM"		,lState);	

			lState = new UciSqlState("IM994","ODB930023");	
			base.Add("SS_SQLINK"				,lState);	

			lState = new UciSqlState("34000","ODB930024");	
			base.Add("SS_INVALID_CURSOR_NAME"	,lState);	

			lState = new UciSqlState("3C000","ODB930025");	
			base.Add("SS_DUPLICATE_CURSOR"		,lState);	

			lState = new UciSqlState("S1015","ODB930026");	
			base.Add("SS_NO_CURSOR_NAME"		,lState);	

			lState = new UciSqlState("S1000","ODB930027");	
			base.Add("SS_SERVER"				,lState);	

			lState = new UciSqlState("S1003","ODB930028");	
			base.Add("SS_BAD_DATA_TYPE"			,lState);	

			lState = new UciSqlState("S1009","ODB930029");	
			base.Add("SS_NULL_PTR"				,lState);	

			lState = new UciSqlState("S1091","ODB930030");	
			base.Add("SS_ILLEGAL_DESCRIPTOR"	,lState);		

			lState = new UciSqlState("S1093","ODB930031");	
			base.Add("SS_ILLEGAL_PARAMETER"		,lState);	

			lState = new UciSqlState("S1004","ODB930032");	
			base.Add("SS_INVALID_SQL_TYPE"		,lState);	

			lState = new UciSqlState("S1092","ODB930033");	
			base.Add("SS_ILL_OPT"				,lState);	

			// This entry shares SQLSTATE "22001" with SS_STRING_TRUNCATED, and only the ODBC code
			// tells the two apart. Searching the values by SQLSTATE alone can therefore match more
			// than one entry.
			lState = new UciSqlState("22001","ODB930034");	
			base.Add("SS_FRACTION_TRUNCATED"	,lState);	

			lState = new UciSqlState("IM003","ODB930035");	
			base.Add("SS_UNCONFIG_SOURCE"		,lState);	

			lState = new UciSqlState("S1009","ODB930036");	
			base.Add("SS_ILL_OPT_VAL"			,lState);	

			lState = new UciSqlState("22005","ODB930037");	
			base.Add("SS_BAD_DATA"				,lState);	

			lState = new UciSqlState("08007","ODB930038");	
			base.Add("SS_XACT_COMM_FAIL"		,lState);

			lState = new UciSqlState("IM996","ODB930039");	
			base.Add("SS_ILLEGAL_VARIABLE"		,lState);	

			lState = new UciSqlState("IM993","ODB930040");	
			base.Add("SS_MW_CURSOR_FAIL"		,lState);	

			lState = new UciSqlState("22008","ODB930041");	
			base.Add("SS_BAD_DATE"				,lState);	

			lState = new UciSqlState("IM992","ODB930042");	
			base.Add("SS_USERS_EXCEEDED"		,lState);	

			lState = new UciSqlState("IM991","ODB930043");	
			base.Add("SS_LICENSE_EXPIRED"		,lState);	

			lState = new UciSqlState("IM990","ODB930044");	
			base.Add("SS_NOT_AUTHORIZED"		,lState);	

			lState = new UciSqlState("IM989","ODB930045");	
			base.Add("SS_BAD_EXP_DATE"			,lState);	

			// The ODBC codes do not follow the order of addition (045 above is followed by 051
			// here, then 069), so an entry's code cannot be derived from its position in this
			// list.
			lState = new UciSqlState("IM988","ODB930051");	
			base.Add("SS_ROW_TOO_BIG"			,lState);	

			lState = new UciSqlState("S1095","ODB930069");	
			base.Add("SS_FUNC_OUT_OF_RANGE"		,lState);	

			lState = new UciSqlState("S1096","ODB930053");	
			base.Add("SS_INFO_OUT_OF_RANGE"		,lState);	

			lState = new UciSqlState("IM982","ODB930054");	
			base.Add("SS_UV_SINGLE_ENV"			,lState);	

			lState = new UciSqlState("IM981","ODB930055");	
			base.Add("SS_UV_MV_TRUNCATED"		,lState);	

			lState = new UciSqlState("S1001","ODB930056");	
			base.Add("SS_MEM_ALLOC_FAIL"		,lState);	

			lState = new UciSqlState("IM987","ODB930057");	
			base.Add("SS_BAD_MAPERROR"			,lState);	

			lState = new UciSqlState("IM986","ODB930058");	
			base.Add("SS_BAD_SQLTYPE"			,lState);	

			lState = new UciSqlState("IM985","ODB930059");	
			base.Add("SS_RPC_ERR"				,lState);	

			lState = new UciSqlState("IM984","ODB930060");	
			base.Add("SS_NO_SQLINK"				,lState);	

			lState = new UciSqlState("IM983","ODB930061");	
			base.Add("SS_ILLEGAL_NEST"			,lState);	

			lState = new UciSqlState("IM982","ODB930063");	
			base.Add("SS_NEED_UID"				,lState);	

			lState = new UciSqlState("IM980","ODB930064");	
			base.Add("SS_NEED_PWD"				,lState);	

			lState = new UciSqlState("IM979","ODB930067");	
			base.Add("SS_COLUMN_MV"				,lState);	

			lState = new UciSqlState("IM978","ODB930068");	
			base.Add("SS_1NF_CONN"				,lState);	

			lState = new UciSqlState("08S01","ODB930062");	
			base.Add("SS_COMM_FAIL_DISCON"		,lState);	

			lState = new UciSqlState("IM977","ODB930070");	
			base.Add("SS_NO_MV_PARAM"			,lState);	

			lState = new UciSqlState("IM976","ODB930071");	
			base.Add("SS_NO_ODBC"				,lState);	

			// This entry repeats the SQLSTATE of SS_NOT_CAPABLE and differs only in its ODBC code.
			// Because the keys are distinct, both entries coexist in the table.
			lState = new UciSqlState("S1C00","ODB930072");	
			base.Add("SS_NOT_CAPABLE2"			,lState);	

			lState = new UciSqlState("S1090","ODB930073");	
			base.Add("SS_INVALID_SB_LENGTH"		,lState);	

			lState = new UciSqlState("IM975","ODB930074");	
			base.Add("SS_ILLEGAL_OUT_PARAM"		,lState);	

			lState = new UciSqlState("IM974","ODB930075");	
			base.Add("SS_WIDE_VARIABLE"			,lState);	

			lState = new UciSqlState("S1011","ODB930076");	
			base.Add("SS_INVALID_OP"			,lState);	

			lState = new UciSqlState("IM960","ODB930077");	
			base.Add("SS_NLS_OFF"				,lState);	

			lState = new UciSqlState("IM961","ODB930078");	
			base.Add("SS_NLS_ITEM_NOTFOUND"		,lState);	

			lState = new UciSqlState("IM962","ODB930079");	
			base.Add("SS_NLS_INVALID_CATEGORY_ENTRY",lState);

			lState = new UciSqlState("IM963","ODB930080");	
			base.Add("SS_NLS_LOCALE_OFF"		,lState);	

			lState = new UciSqlState("IM964","ODB930081");	
			base.Add("SS_NLS_LOCALE_NAME_NOT_LOADED",lState);

			lState = new UciSqlState("IM965","ODB930082");	
			base.Add("SS_NLS_LOCALE_CAT_NUM_INVALID",lState);

			lState = new UciSqlState("IM966","ODB930083");	
			base.Add("SS_NLS_MV_LOCALE_ARRAY_BAD",lState);	

			lState = new UciSqlState("IM967","ODB930084");	
			base.Add("SS_NLS_INTERNAL_ERROR"	,lState);	

			lState = new UciSqlState("IM968","ODB930187");	
			base.Add("SS_NLS_NO_MAP_GIVEN"		,lState);	

			lState = new UciSqlState("S1010","ODB930181");	
			base.Add("SS_NO_COLS_YET"			,lState);	

			lState = new UciSqlState("IA001","ODB930086");	
			base.Add("SS_ILL_REG_VAL"			,lState);	

			lState = new UciSqlState("IA002","ODB930087");	
			base.Add("SS_FILE_NO_ACCESS"		,lState);	

			lState = new UciSqlState("IA003","ODB930088");	
			base.Add("SS_ILL_FETCH_DIR"			,lState);	

			// IM001 is used by three entries here: SS_NOT_SUPPORTED, this one and the next. A
			// caller that needs the exact cause must look it up by key, not by SQLSTATE.
			lState = new UciSqlState("IM001","ODB930183");	
			base.Add("SS_ILL_CMD_FOR_PARAMOPT"	,lState);	

			lState = new UciSqlState("IM001","ODB930184");	
			base.Add("SS_ILL_PARAMTYPE_FOR_PARAMOPT"	,lState);	

		}

		/// <summary>
		/// This does the same work as FillUniverseSqlState, so a Unidata collection holds the same
		/// keys and values as a Universe one.
		/// </summary>
		private void FillUnidataSqlState() {	
			this.FillSqlState();
		}
	}
}
