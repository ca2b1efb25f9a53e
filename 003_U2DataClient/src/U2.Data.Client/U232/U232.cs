using System;

namespace U2.Data.Client
{
	/// <summary>
	/// The call-level names of the provider: return codes, handle kinds, info and isolation values,
	/// and the diagnostics built from a return code. The SQL type enums are U2Common's.
	/// </summary>
	internal abstract class U232 : U2Common
	{
		/// <summary>
		/// Return codes of a call.
		/// </summary>
		internal enum RETCODE : short
		{
			SUCCESS = 0,
			SUCCESS_WITH_INFO = 1,
			ERROR = -1,
			INVALID_HANDLE = -2,
		}

		/// <summary>
		/// Kinds of handle a diagnostic belongs to.
		/// </summary>
		internal enum SQL_HANDLE : short
		{
			DBC = 2,
			STMT = 3,
		}

		/// <summary>
		/// Connection information items.
		/// </summary>
		internal enum SQL_INFO : short
		{
			DATABASE_NAME = 16,
			DBMS_VER = 18,
		}

		/// <summary>
		/// Transaction isolation levels.
		/// </summary>
		internal enum SQL_ISOLATION
		{
			READ_UNCOMMITTED = 1,
			READ_COMMITTED = 2,
			REPEATABLE_READ = 4,
			SERIALIZABLE = 8,
		}

		/// <summary>
		/// Column descriptor fields.
		/// </summary>
		internal enum SQL_DESC
		{
		}

		/// <summary>
		/// Kinds of column attribute handler.
		/// </summary>
		internal enum HANDLER
		{
		}

		/// <summary>
		/// Returns the name of a return code.
		/// </summary>
		internal static string ConvertRetcodeToString(RETCODE retcode)
		{
			return Enum.IsDefined(typeof(RETCODE), retcode) ? retcode.ToString() : ((short)retcode).ToString();
		}

		/// <summary>
		/// Returns the diagnostics of a call: a failed return code adds an error naming it.
		/// </summary>
		internal static U2ErrorCollection GetDiagErrors(nint handle, SQL_HANDLE handleType, RETCODE retcode)
		{
			return GetDiagErrors(handle, handleType, retcode, null);
		}

		/// <summary>
		/// Adds the diagnostics of a call to the given collection (a new one when null).
		/// </summary>
		internal static U2ErrorCollection GetDiagErrors(nint handle, SQL_HANDLE handleType, RETCODE retcode, U2ErrorCollection errors)
		{
			if (errors == null)
			{
				errors = new U2ErrorCollection();
			}
			if (retcode == RETCODE.ERROR || retcode == RETCODE.INVALID_HANDLE)
			{
				errors.Add(new U2Error(handleType + " call returned " + ConvertRetcodeToString(retcode), string.Empty, (int)retcode));
			}
			return errors;
		}
	}
}
