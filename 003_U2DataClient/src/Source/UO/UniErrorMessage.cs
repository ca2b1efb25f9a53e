/*
 * Turns a numeric UniObjects error code into display text: each result starts with a
 * "[U2][UCINET-UO][ErrorCode=n] " prefix, and a switch appends either a fixed description for a
 * known code or an "Unknown Error" line. The one-argument overload forwards an empty extra-info
 * string to the two-argument one, which splices that string only into the file-related messages.
 * The prefix is the same tag that UniException and UniDynArrayException parse back out of their
 * message to fill ErrorCode.
 */
using System;

namespace U2.Data.Client.UO
{
	internal sealed class UniErrorMessage 
	{

		/// <summary>
		/// Private so that no instance can be created; every member is static.
		/// </summary>
		private UniErrorMessage()
		{
		}

		/// <summary>
		/// Overload for callers that have no extra detail to add.
		/// </summary>
		internal static string GetErrorMessage(int aErrorCode) 
		{
			// An empty string, so the file messages come out with empty brackets, e.g. "... File:
			// [] No such file or directory" for E_ENOENT.
			string extraInfo = new string("".ToCharArray());
			return GetErrorMessage(aErrorCode, extraInfo);
		}

		/// <summary>
		/// aExtraInfo is read only by E_ENOENT and UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE and
		/// is ignored for every other code; an unlisted code does not throw but takes the default
		/// branch.
		/// </summary>
		internal static string GetErrorMessage(int aErrorCode,string aExtraInfo) 
		{
			// For code 5 the prefix is "[U2][UCINET-UO][ErrorCode=5] ". Keep this shape, because
			// the exception constructors' regex looks for ErrorCode= followed by a value and a
			// closing bracket.
			string errorMessage = "[U2][UCINET-UO][ErrorCode=" + aErrorCode.ToString() + "] ";
			// Each case label must be a distinct compile-time constant, and two tokens sharing a
			// value would stop this switch from compiling, so any new code needs its own value and
			// its own case.
			switch (aErrorCode) 
			{
				case UniObjectsTokens.E_NO_ERROR:
				errorMessage += "No Error";
				break;

				case UniObjectsTokens.E_ENOENT:
				// With extra info "CUSTOMERS" the result ends "File: [CUSTOMERS] No such file or
				// directory".
				errorMessage += "File: [" + aExtraInfo + "] No such file or directory";
				break;

				case UniObjectsTokens.E_EACCES:
				errorMessage += "Permission denied";
				break;

				case UniObjectsTokens.E_EINVAL:
				errorMessage += "Invalid Argument";
				break;
				
				case UniObjectsTokens.E_IOERROR:
				errorMessage += "Invalid File";
				break;
				
				case UniObjectsTokens.E_EMFILE:
				errorMessage += "Too many open files";
				break;
				
				case UniObjectsTokens.E_ENOSPC:
				errorMessage += "No space left on device";
				break;

				case UniObjectsTokens.E_ENETUNREACH:
				errorMessage += "Network is unreachable";
				break;

			// The braces around this and later case bodies only form a block; the break after each
			// block still ends the case.
			case UniObjectsTokens.E_UV_UNSUPPORTED :
				{
					errorMessage += "Unsupported Server Operation.  This operation is not supported at this release of the server.";
				}
				break;


				case UniObjectsTokens.E_NO_MORE_ROWS:
				{
					errorMessage += "The last record in the select list has been read";
				}
				break;


				case UniObjectsTokens.E_NOT_FOUND:
				{
					errorMessage += "This Record was not found";
				}
				break;


				case UniObjectsTokens.E_LOCKED:
				{
					errorMessage += "This file or record is locked by another user";
				}
				break;


				case UniObjectsTokens.E_SELECT_FAILED:
				{
					errorMessage += "The select operation failed";
				}
				break;
			

				case UniObjectsTokens.E_INVALID_TASK_LOCK:
				{
					errorMessage += "The task lock number specified is invalid";
				}
				break;


				case UniObjectsTokens.E_SEEK_FAILED:
				{
					errorMessage += "The fileSeek() operation failed";
				}
				break;

				case UniObjectsTokens.E_IN_TRANSACTION:
				{
					errorMessage += "Cannot perform this operation while a transaction is active";
				}
				break;


				case UniObjectsTokens.E_INVALID_VARIABLE_NAME:
				{
					errorMessage += "The key used to set or retrieve an @variable is invalid";
				}
				break;


				// Subroutine calls have separate texts for failing to load, a wrong argument
				// count, and failing to complete.
				case UniObjectsTokens.E_SR_NOT_FOUND:
				{
					errorMessage += "Unable to load the subroutine on the server";
				}
				break;


				case UniObjectsTokens.E_WRONG_NUMBER_ARGUMENTS:
				{
					errorMessage += "Wrong number of arguments supplied to the subroutine";
				}
				break;


				case UniObjectsTokens.E_SR_FAILED:
				{
					errorMessage += "The subroutine failed to complete successfully";
				}
				break;


				// Four I-type cases distinguish a failed run, a failed load, not compiled, and not
				// an I-type or corrupt.
				case UniObjectsTokens.E_TYPE_FUNCTION_FAILED:
				{
					errorMessage += "The I-type operation failed to complete successfully";
				}
				break;


				case UniObjectsTokens.E_TYPE_FUNCTION_NOT_FOUND:
				{
					errorMessage += "The I-type failed to load";
				}
				break;


				case UniObjectsTokens.E_TYPE_FUNCTION_NOT_COMPILED:
				{
					errorMessage += "The I-type has not been compiled";
				}
				break;


				case UniObjectsTokens.E_NOT_I_TYPE:
				{
					errorMessage += "This is not an I-Type or the I-type is corrupt";
				}
				break;


				case UniObjectsTokens.E_INVALID_FILENAME:
				{
					errorMessage += "The specified filename is null";
				}
				break;


				case UniObjectsTokens.E_CANNOT_WRITE_EOF:
				{
					errorMessage += "writeEOF() failed";
				}
				break;


				// E_EXECUTE_IS_ACTIVE and E_NO_ACTIVE_EXECUTE describe opposite states, and
				// E_CANT_CANCEL_EXECUTE below covers a failed cancel, so these three texts must
				// not be swapped.
				case UniObjectsTokens.E_EXECUTE_IS_ACTIVE:
				{
					errorMessage += "An Execute is currently active on the server";
				}
				break;


				case UniObjectsTokens.E_NO_ACTIVE_EXECUTE:
				{
					errorMessage += "No Execute is currently active on the server";
				}
				break;


				case UniObjectsTokens.E_PARTFILES:
				{
					errorMessage += "Cannot access part files";
				}
				break;


				case UniObjectsTokens.E_CANT_CANCEL_EXECUTE:
				{
					errorMessage += "Failed to cancel an execute";
				}
				break;


				case UniObjectsTokens.E_INVALID_HOST_KEYWORD:
				{
					errorMessage += "Bad key for the hostType method";
				}
				break;


				case UniObjectsTokens.E_COULD_NOT_OPEN_SEQ_FILE:
				{
					errorMessage += "The creation of the sequential file failed";
				}
				break;


				case UniObjectsTokens.E_PIPE_HANDLE:
				{
					errorMessage += "Failed to duplicate a pipe handle";
				}
				break;


				case UniObjectsTokens.E_UVE_VOC_NO_VOC_RECORD:
				{
					errorMessage += "No VOC record";
				}
				break;


				case UniObjectsTokens.E_UVE_VOC_NO_PATHNAME:
				{
					errorMessage += "No pathname in VOC record";
				}
				break;


				// The E_UVR_ cases from here through E_UVR_USER_LIMIT_REACHED describe server,
				// session, licence and account conditions.
				case UniObjectsTokens.E_UVR_SERVER_NOT_RESPONDING:
				{
					errorMessage += "The server is not responding";
				}
				break;


				case UniObjectsTokens.E_UVR_BAD_RETRY:
				{
					errorMessage += "The server is waiting for input to a command";
				}
				break;


				case UniObjectsTokens.E_UVR_NO_SESSION:
				{
					errorMessage += "The session is not open";
				}
				break;


				case UniObjectsTokens.E_UVR_LICENSE_EXPIRED:
				{
					errorMessage += "The UniVerse license has expired";
				}
				break;


				case UniObjectsTokens.E_UVR_BAD_ACCOUNT_PATH:
				{
					errorMessage += "The directory does not exist, or is not a UniVerse account";
				}
				break;


				case UniObjectsTokens.E_UVR_CANNOT_FIND_UV_ACCOUNT:
				{
					errorMessage += "Cannot find the UV account directory";
				}
				break;


				case UniObjectsTokens.E_UVR_BAD_UVPATH_IN_UV_ACCOUNT:
				{
					errorMessage += "An invalid pathname was found in the UV.ACCOUNT file";
				}
				break;


				case UniObjectsTokens.E_UVR_BAD_ACCOUNT_NAME:
				{
					errorMessage += "The account name supplied is not a valid account";
				}
				break;


				case UniObjectsTokens.E_UVR_CANNOT_OPEN_UV_ACCOUNT:
				{
					errorMessage += "The UV.ACCOUNT file could not be found or opened";
				}
				break;


				case UniObjectsTokens.E_UVR_CANNOT_ATTACH_TO_ACCOUNT:
				{
					errorMessage += "Failed to attach to the specified account";
				}
				break;


				case UniObjectsTokens.E_UVR_USER_LIMIT_REACHED:
				{
					errorMessage += "The user limit has been reached on the server";
				}
				break;


				// Three short texts cover a bad record ID, a bad field number and a buffer that is
				// too small.
				case UniObjectsTokens.E_ERLN:
				{
					errorMessage += "Illegal record ID";
				}
				break;


				case UniObjectsTokens.E_EFNO:
				{
					errorMessage += "Bad Field Number";
				}
				break;


				case UniObjectsTokens.E_EBTS:
				{
					errorMessage += "Buffer size too small";
				}
				break;


				// The NLS cases cover availability, the map, the locale and the locale category.
				case UniObjectsTokens.E_UVR_NLS_NOT_AVAILABLE:
				{
					errorMessage += "NLS is not available";
				}
				break;


				case UniObjectsTokens.E_UVR_NLS_MAP_NOT_FOUND:
				{
					errorMessage += "NLS Map not found";
				}
				break;


				case UniObjectsTokens.E_UVR_NLS_LOCALE_NOT_AVAILABLE:
				{
					errorMessage += "NLS Locale support is not available";
				}
				break;


				case UniObjectsTokens.E_UVR_NLS_LOCALE_NOT_FOUND:
				{
					errorMessage += "NLS Locale not found";
				}
				break;


				case UniObjectsTokens.E_UVR_NLS_LOCALE_CATEGORY_NOT_FOUND:
				{
					errorMessage += "NLS Locale category not found";
				}
				break;


				case UniObjectsTokens.E_UVT_SEQFILE_POINTER:
				{
					errorMessage += "Pointer error in a sequential file operation";
				}
				break;


				case UniObjectsTokens.E_UVT_SESSION_ALREADY_OPEN:
				{
					errorMessage += "The session is already open";
				}
				break;


				case UniObjectsTokens.E_UVT_INVALID_PARAMETER:
				{
					errorMessage += "Invalid parameter supplied to the subroutine";
				}
				break;


				// These texts quote nextBlock(), reply() and UVS_REPLY as literal words, so
				// renaming those members elsewhere leaves these strings unchanged.
				case UniObjectsTokens.E_UVT_NO_MORE_BLOCKS:
				{
					errorMessage += "nextBlock() was used, but no more blocks available";
				}
				break;


				case UniObjectsTokens.E_UVT_REPLY_TIMING_ERROR:
				{
					errorMessage += "reply() method called without being at a UVS_REPLY state";
				}
				break;


				case UniObjectsTokens.E_UVT_VOC_TYPE_FIELD_MISSING:
				{
					errorMessage += "The dictionary entry does not have a valid TYPE field";
				}
				break;


				case UniObjectsTokens.E_UVT_VOC_INVALID_ENTRY:
				{
					errorMessage += "The dictionary entry is invalid";
				}
				break;


				case UniObjectsTokens.E_UVT_VOC_CANNOT_CONVERT_ENTRY:
				{
					errorMessage += "Unable to convert the data in the field";
				}
				break;


				// Login cases cover bad credentials, an expired password or account, failing to
				// run as the user, and failing to update user details.
				case UniObjectsTokens.E_UVS_BAD_LOGIN_DETAILS:
				{
					errorMessage += "The user name or password provided is incorrect";
				}
				break;


				case UniObjectsTokens.E_UVS_PASSWORD_EXPIRED:
				{
					errorMessage += "The password has expired";
				}
				break;


				case UniObjectsTokens.E_UVS_USER_EXPIRED:
				{
					errorMessage += "The account has expired";
				}
				break;


				case UniObjectsTokens.E_UVS_LOGIN_FAILED:
				{
					errorMessage += "Unable to run as the given user";
				}
				break;


				case UniObjectsTokens.E_UVS_USER_DETAILS_ERROR:
				{
					errorMessage += "Unable to update user details";
				}
				break;


				// The second case that uses aExtraInfo: "ORDERS" gives "File [ORDERS] was
				// previously closed.  Must reopen to perform this operation". Unlike E_ENOENT,
				// there is no colon after File.
				case UniObjectsTokens.UCI_E_CACHE_INVALID_FILE_NAME_OBJECT_UPDATE:
					{
						errorMessage += "File [" + aExtraInfo + "] was previously closed.  Must reopen to perform this operation";
					}
					break;

				case UniObjectsTokens.UCI_E_UVSESSIONHANDLE_OPEN_MAX:
					{
						errorMessage += "Maximum number of UniObjects for .NET sessions already open";
					}
					break;


				case UniObjectsTokens.UCI_E_CACHE_INVALID_RECORD_ID:
					{
						errorMessage += "Cannot perform operation on a null recordID";
					}
					break;

				// The code appears twice, e.g. "[...][ErrorCode=n] Error [n] occurred on
				// server..."; the second copy has no ErrorCode= tag, so the parsing regex in the
				// exception classes matches only the prefix.
				case UniObjectsTokens.E_UVR_SERVER_DENIED_LICENSE:
					{
						errorMessage += "Error [" + aErrorCode.ToString() + "] occurred on server.  Possible server-side licensing failure.";
					}
					break;


				// Release-level mismatches: client against server, then either side against the
				// communications support.
				case UniObjectsTokens.E_UVR_VERSION:
				{
					errorMessage += "The client and the server are not running at the same release level";
				}
				break;


				case UniObjectsTokens.E_UVR_VERSION_DAEMON:
				{
					errorMessage += "The client or server is not running at the same release level as the communications support";
				}
				break;


			
				case UniObjectsTokens.UCI_E_NOT_ALLOWED_TO_INSTANTIATE_COMPONENT:
					{
						errorMessage += "Cannot instantiate this object in this manner.  Must use the UniSession object";
					}
					break;

				case UniObjectsTokens.E_UNSUPPORTED_ENCRYPTION:
					{
						errorMessage += "Cannon multuplex this connection";
					}
					break;

				case UniObjectsTokens.E_PROXY_REQUIRED:
					{
						errorMessage += "Specified security mode requires a proxy connection";
					}
					break;

				case UniObjectsTokens.E_BAD_SSL_MODE:
					{
						errorMessage += "Bad SSL mode";
					}
					break;

				// Connection set-up failures: no free connections, a service missing from
				// unirpcservices, a timeout, and the RPC daemon not running.
				case UniObjectsTokens.FPORT_OUT_OF_SERVICES:
					{
						errorMessage += "No more connections available";
					}
					break;


				case UniObjectsTokens.SERVICE_NOT_FOUND:
					{
						errorMessage += "Cannot find the requested service in the unirpcservices file";
					}
					break;

				case UniObjectsTokens.TIME_OUT:
					{
						errorMessage += "The connection has timed out";
					}
					break;

				case UniObjectsTokens.UNIRPC_NOT_FOUND:
					{
						errorMessage += "The connection was refused as the RPC daemon is not running";
					}
					break;

				// The pooling cases through UCI_E_TOO_MANY_MINCONNECTIONS spell out pooling rules:
				// pooling cannot go from ON back to OFF, a pool is created once, and a pooled
				// session cannot start while a non-pooled one is active.
				case UniObjectsTokens.UCI_E_POOLING_OFF:
					{
						errorMessage += "Connection Pooling is OFF.";
					}
					break;

				case UniObjectsTokens.UCI_E_POOLING_ON:
					{
						errorMessage += "Invalid Operation when Connection Pooling is ON.";
					}
					break;

				case UniObjectsTokens.UCI_E_POOLING_SESSION_ACTIVE:
					{
						errorMessage += "Connection Pooling Session cannot be started because non pooled session is active.";
					}
					break;

				case UniObjectsTokens.UCI_E_CANNOT_TURNOFF_POOLING:
					{
						errorMessage += "You cannot change from Connection Pooling ON to Connection Pooling OFF.";
					}
					break;

				case UniObjectsTokens.UCI_E_POOLING_ALREADY_OPEN:
					{
						errorMessage += "The Connection Pool has already been created.";
					}
					break;

				case UniObjectsTokens.UCI_E_POOLING_ADD_NOT_SUPPORTED:
					{
						errorMessage += " Please verify UniVerse or UniData Version. This feature may not be supported in older UniVerse or UniData version.";
					}
					break;

				// This text is exactly UCI_E_POOLING_OFF's text followed by
				// UCI_E_POOLING_ADD_NOT_SUPPORTED's text, which starts with a space.
				case UniObjectsTokens.UCI_E_POOLING_NOT_SUPPORTED:
					{
						errorMessage += "Connection Pooling is OFF. Please verify UniVerse or UniData Version. This feature may not be supported in older UniVerse or UniData version.";
					}
					break;

				case UniObjectsTokens.UCI_E_TOO_MANY_MINCONNECTIONS:
					{
						errorMessage += "MinPoolSize cannot exceed authorized number of Connection Pooling licenses.";
					}
					break;

				case UniObjectsTokens.E_UVR_ALLOCATION_OVERFLOW:
				{
					errorMessage += "Failed to allocate memory for the message from the slave.";
				}
				break;

				// UniObjectsTokens.UVS_CONTINUE is written as literal text, so it stays accurate
				// only while that token keeps this name.
				case UniObjectsTokens.UCI_E_NOT_CORRECT_REPLY_CMD_FOR_UVS_UNBLOCK:
					{
						errorMessage += "Not a correct reply command for UVS_UNBLOCK, it should be UniObjectsTokens.UVS_CONTINUE.";
					}
					break;

			// Any code without a case, including negative values, lands here; an unlisted code n
			// gives "[U2][UCINET-UO][ErrorCode=n] Unknown Error [n]  Occurred".
			default:
				errorMessage += "Unknown Error [" + aErrorCode.ToString() + "]  Occurred";
				break;
			}
			// Whichever branch ran, the result carries the ErrorCode prefix.
			return errorMessage;
		}

	}


}
