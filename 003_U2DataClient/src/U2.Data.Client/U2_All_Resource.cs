namespace U2.Data.Client
{
	/// <summary>
	/// The message strings and keys shared by the UniObjects, Ucinet, UniRPC and metadata classes.
	/// </summary>
	internal static class U2_All_Resource
	{
		/// <summary>Key of the error code in an exception's Data.</summary>
		internal const string ERROR_CODE = "ErrorCode";
		/// <summary>Value given when a property is not known.</summary>
		internal const string UNKNOWN = "Unknown";
		/// <summary>Prefix of the client's error messages.</summary>
		internal const string GENERIC_ERROR_MSG = "[U2][UCINET]";
		/// <summary>Message of a server call that found no rows.</summary>
		internal const string NO_DATA_FOUND = "No data found";
		/// <summary>Message of a call made on a closed connection.</summary>
		internal const string CONNECTION_NOT_OPEN = "The connection is not open.";
		/// <summary>Message of a client and server code page that differ.</summary>
		internal const string MISMATCH_CP = " The client code page does not match the server code page.";
		/// <summary>Message of a server release without code page support.</summary>
		internal const string CP_NOT_SUPPORTED = " The server release does not support setting the code page.";
		/// <summary>Server text of error 80019 as old servers send it.</summary>
		internal const string ERROR_MSG_80019_OLD = "Login failed";
		/// <summary>Text given for error 80019 instead.</summary>
		internal const string ERROR_MSG_80019_NEW = "Login failed: the user name or the password is not valid for this server.";
		/// <summary>Address sent at login in place of the machine's network address.</summary>
		internal const string MAC_ADDRESS = "00-00-00-00-00-00";
		/// <summary>Device name sent at login.</summary>
		internal const string DEVICE_SUBKEY = "U2.Data.Client";
		/// <summary>Start of the messages of a failed *XTOOLSUB call.</summary>
		internal const string XTOOLSUB_FAILED = "*XTOOLSUB failed: ";
		/// <summary>*XTOOLSUB option 0 (initialize) failed.</summary>
		internal const string XTOOLSUB_INIT = "could not initialize.";
		/// <summary>*XTOOLSUB could not log to the account.</summary>
		internal const string XTOOLSUB_LOGTOACCOUNT = "could not log to the account ";
		/// <summary>The account {0} is not a UniData account.</summary>
		internal const string XTOOLSUB_UDACCOUNT = "Check that {0} is a UniData account.";
		/// <summary>*XTOOLSUB could not read the attributes of a file.</summary>
		internal const string XTOOLSUB_ATTRIBUTES = "could not read the attributes of ";
	}
}
