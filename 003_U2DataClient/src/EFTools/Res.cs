/*
 * Holds the provider's user-facing strings, such as property descriptions, category names and
 * error messages, in a fixed table keyed by name. The first GetString overload looks a name up and
 * falls back to the name itself, so a caller always gets text back and never null. The second
 * overload passes that text through string.Format with the caller's culture and arguments, filling
 * the {0} placeholders that some entries carry. U2DescriptionAttribute calls the first overload to
 * turn the key it was given into the description shown to users.
 */
using System.Collections.Generic;
using System.Globalization;

namespace U2.Data.Client
{
	/// <summary>
	/// The provider's message, category and description strings, found by name.
	/// </summary>
	internal static class Res
	{
		/// <summary>
		/// Each key is prefixed by the class or area that uses it (DbConnection_,
		/// U2ConnectionStringBuilder_, U2_ and so on), and keys are matched case-sensitively by the
		/// default string comparer. A collection initializer calls Add for each pair, so a repeated
		/// key would throw ArgumentException while the static field is initialized, and that
		/// surfaces as a TypeInitializationException on the first use of Res. Entries such as
		/// U2Connection_ConnectionStringTooLong or U2_UnknownSQLType contain a {0} placeholder and
		/// are meant for the formatting overload, while the rest are plain text.
		/// </summary>
		private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>
		{
			{ "DataCategory_Data", "Data" },
			{ "DataCategory_InfoMessage", "InfoMessage" },
			{ "DataCategory_StateChange", "StateChange" },
			{ "DbConnection_InfoMessage", "Event raised when the server sends a warning or an informational message." },
			{ "DbConnection_State", "The current state of the connection." },
			{ "DbConnection_StateChange", "Event raised when the state of the connection changes." },
			{ "U2CommandBuilder_DataAdapter", "The DataAdapter for which the commands are generated." },
			{ "U2CommandBuilder_QuotePrefix", "The character used before an identifier that contains special characters." },
			{ "U2CommandBuilder_QuoteSuffix", "The character used after an identifier that contains special characters." },
			{ "U2Connection_ConnectionString", "Information used to connect to a U2 data source." },
			{ "U2Connection_ConnectionTimeout", "Seconds to wait while trying to open a connection." },
			{ "U2Connection_Database", "The account (database) of the connection." },
			{ "U2Connection_ServerType", "The U2 server type: UniVerse or UniData." },
			{ "U2Connection_ServerVersion", "The release of the server." },
			{ "U2Connection_ConnectionStringTooLong", "The connection string is longer than {0} characters." },
			{ "U2ConnectionStringBuilder_Category_Initialization", "Initialization" },
			{ "U2ConnectionStringBuilder_Category_Pooling", "Pooling" },
			{ "U2ConnectionStringBuilder_Category_SchemaKeywords", "Schema" },
			{ "U2ConnectionStringBuilder_Category_Security", "Security" },
			{ "U2ConnectionStringBuilder_Category_Source", "Source" },
			{ "U2ConnectionStringBuilder_AccessMode", "Native (UniObjects) or Uci (SQL) access." },
			{ "U2ConnectionStringBuilder_AllowNonExistentID", "Whether a record id that does not exist may be read." },
			{ "U2ConnectionStringBuilder_AppendParameterMarker", "Whether a parameter marker is added to parameter names." },
			{ "U2ConnectionStringBuilder_CacheMetaDataOnConnection", "Whether metadata is kept on the connection." },
			{ "U2ConnectionStringBuilder_CodePage", "The client code page." },
			{ "U2ConnectionStringBuilder_ConnectionLifetime", "Seconds a pooled connection lives." },
			{ "U2ConnectionStringBuilder_ConnectionReset", "Whether a pooled connection is reset." },
			{ "U2ConnectionStringBuilder_ConnectionTimeout", "Seconds to wait while trying to open a connection." },
			{ "U2ConnectionStringBuilder_Database", "The account (database) to connect to." },
			{ "U2ConnectionStringBuilder_DBName", "The name of the database." },
			{ "U2ConnectionStringBuilder_Enlist", "Whether the connection enlists in the current transaction." },
			{ "U2ConnectionStringBuilder_ExecuteSQLTAB", "Whether SQLTAB is executed for metadata." },
			{ "U2ConnectionStringBuilder_ExpandMultiValueRows", "Whether multivalued fields are expanded into rows." },
			{ "U2ConnectionStringBuilder_FirstNormalForm", "Whether results are in first normal form." },
			{ "U2ConnectionStringBuilder_IsTerminalServer", "Whether the client runs on a terminal server." },
			{ "U2ConnectionStringBuilder_IsolationLevel", "The default isolation level." },
			{ "U2ConnectionStringBuilder_MaxFetchBuff", "The largest fetch buffer in bytes." },
			{ "U2ConnectionStringBuilder_MaxFetchCols", "The largest number of columns in one fetch." },
			{ "U2ConnectionStringBuilder_MaxPoolSize", "The largest number of connections in the pool." },
			{ "U2ConnectionStringBuilder_MinPoolSize", "The smallest number of connections in the pool." },
			{ "U2ConnectionStringBuilder_NLSLocaleName", "The NLS locale of the session." },
			{ "U2ConnectionStringBuilder_NLSMapName", "The NLS map of the session." },
			{ "U2ConnectionStringBuilder_NamedParameters", "Whether parameters are bound by name." },
			{ "U2ConnectionStringBuilder_NativeConcurrency", "Whether native access checks concurrent changes." },
			{ "U2ConnectionStringBuilder_NativeFetch", "The number of records read at once in native access." },
			{ "U2ConnectionStringBuilder_Password", "The password of the user." },
			{ "U2ConnectionStringBuilder_PersistSecurityInfo", "Whether the password stays in the connection string once open." },
			{ "U2ConnectionStringBuilder_Pooling", "Whether connections are pooled." },
			{ "U2ConnectionStringBuilder_QueryTimeout", "Seconds to wait for a command." },
			{ "U2ConnectionStringBuilder_RpcServiceType", "The UniRPC service to connect to." },
			{ "U2ConnectionStringBuilder_Security", "The security settings of the connection." },
			{ "U2ConnectionStringBuilder_Server", "The name or address of the server." },
			{ "U2ConnectionStringBuilder_SessionIDAsIPAddress", "Whether the session id is sent as the client address." },
			{ "U2ConnectionStringBuilder_SleepAfterClose", "Milliseconds to wait after closing." },
			{ "U2ConnectionStringBuilder_SslCheckCertificateRevocation", "Whether the server certificate is checked for revocation." },
			{ "U2ConnectionStringBuilder_SslIgnoreCertificateNameMismatch", "Whether a server certificate name mismatch is ignored." },
			{ "U2ConnectionStringBuilder_SslIgnoreIncompleteCertificateChain", "Whether an incomplete certificate chain is ignored." },
			{ "U2ConnectionStringBuilder_SslProtocols", "The SSL/TLS protocols allowed." },
			{ "U2ConnectionStringBuilder_ThrowMismatchDataTypeException", "Whether a data type mismatch throws." },
			{ "U2ConnectionStringBuilder_UseATSelect", "Whether @SELECT is used for column lists." },
			{ "U2ConnectionStringBuilder_UseFastGetRecordID", "Whether record ids are read the fast way." },
			{ "U2ConnectionStringBuilder_UseIPv6", "Whether IPv6 is used." },
			{ "U2ConnectionStringBuilder_UseMDM", "Whether the metadata manager is used." },
			{ "U2ConnectionStringBuilder_UseSameSocketOnClose", "Whether the socket is kept on close." },
			{ "U2ConnectionStringBuilder_UserID", "The user name." },
			{ "U2ConnectionStringBuilder_WalletID", "The wallet id." },
			{ "U2ConnectionStringBuilder_WalletPwd", "The wallet password." },
			{ "U2Types_InvalidFormat", "The value is not in a valid format." },
			{ "U2Types_NullValue", "The value is null." },
			{ "U2Types_TruncateValue", "The value was truncated." },
			{ "U2_CantAllocateEnvironmentHandle", "Cannot allocate the environment handle: {0}." },
			{ "U2_CantEnableConnectionpooling", "Cannot enable connection pooling: {0}." },
			{ "U2_CantSetPropertyOnOpenConnection", "The property cannot be set while the connection is open." },
			{ "U2_InvalidArgument", "Invalid argument." },
			{ "U2_InvalidHandle", "Invalid handle." },
			{ "U2_NegativeArgument", "The argument cannot be negative." },
			{ "U2_NotInTransaction", "The connection is not in a transaction." },
			{ "U2_UnknownSQLCType", "Unknown SQL C type {0}." },
			{ "U2_UnknownSQLType", "Unknown SQL type {0}." },
			{ "U2_UnknownU2Type", "Unknown U2Type {0}." },
			{ "U2_UnknownURTType", "Unknown .NET type." },
			{ "U2_UnsupportedCommandTypeTableDirect", "CommandType.TableDirect is not supported." },
			{ "U2_UnsupportedIsolationLevel", "Isolation level {0} is not supported." },
		};

		/// <summary>
		/// Returns the string of the given name, or the name when there is none.
		/// </summary>
		internal static string GetString(string name)
		{
			// The lookup needs a non-null name, because Dictionary throws ArgumentNullException on
			// a null key before any fallback can apply.
			string value;
			// A known key gives its text, so "U2_InvalidHandle" gives "Invalid handle.", while an
			// unknown key such as "NoSuchKey" comes back unchanged as "NoSuchKey". This fallback
			// lets callers pass literal text in place of a key and still get something readable,
			// and it means a mistyped key appears as itself in the output rather than throwing.
			return s_Strings.TryGetValue(name, out value) ? value : name;
		}

		/// <summary>
		/// Returns the string of the given name with its arguments filled in.
		/// </summary>
		internal static string GetString(CultureInfo culture, string name, params object[] args)
		{
			// The text found for the name, or the name itself, is the format string. For example,
			// GetString(CultureInfo.InvariantCulture, "U2_UnknownSQLType", 99) gives "Unknown SQL
			// type 99.", and the culture decides how numbers and dates in args are written. If the
			// text has a placeholder with no matching argument, for example "{0}" with an empty
			// args array, string.Format throws FormatException. Extra arguments are ignored, so
			// plain entries without placeholders come back unchanged.
			return string.Format(culture, GetString(name), args);
		}
	}
}
