/*
 * Builds the exceptions the provider throws, each with a fixed English message that names the
 * method, parameter, state or value involved. Every exception passes through TraceException, so it
 * reaches the error trace when it is created. The factories return the exception instead of
 * throwing it, so a caller writes throw ADP.X(...) and the throw stays visible at the call site.
 * Only CheckArgumentNull throws by itself. Most factories go through Argument (ArgumentException)
 * or InvalidOperation (InvalidOperationException), and a few build another framework exception
 * type directly.
 */
using System;
using System.Data;
using System.Diagnostics;
using U2.Data.Client.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// Builds the exceptions the provider throws, and traces each one.
	/// </summary>
	internal class ADP
	{
		/// <summary>Probe name of a converter's destination type in the trace.</summary>
		internal const int DATA_DestinationType = 1;

		/// <summary>
		/// Traces an exception and returns it for the caller to throw.
		/// </summary>
		internal static Exception TraceException(Exception e)
		{
			// The line is written only when the trace condition for TraceLevel.Error holds. The
			// runtime type name separates, for example, an ArgumentNullException from an
			// ArgumentException with the same text: new ArgumentException("x") is traced as
			// "<U2.Data.Client> ArgumentException: x".
			UniTrace.WriteLineIf(UniTrace.GetTraceCond(TraceLevel.Error), "<U2.Data.Client> " + e.GetType().Name + ": " + e.Message);
			// The same instance is returned, so each factory can be written as return
			// TraceException(new ...). Tracing happens when the exception is built, not when it is
			// thrown.
			return e;
		}

		/// <summary>
		/// Null and "" count as empty; a string of spaces does not.
		/// </summary>
		internal static bool IsEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Any non-null value passes, including an empty string or DBNull. Only a null reference
		/// throws, and that goes through ArgumentNull, so it is traced first.
		/// </summary>
		internal static void CheckArgumentNull(object value, string parameterName)
		{
			if (value == null)
			{
				throw ArgumentNull(parameterName);
			}
		}

		/// <summary>
		/// Sets only the message, so ParamName stays unset. Most of the argument errors below are
		/// built through here.
		/// </summary>
		internal static Exception Argument(string message)
		{
			return TraceException(new ArgumentException(message));
		}

		/// <summary>
		/// The name becomes ParamName, and the framework supplies the message text.
		/// </summary>
		internal static Exception ArgumentNull(string parameter)
		{
			return TraceException(new ArgumentNullException(parameter));
		}

		internal static Exception ArgumentOutOfRange(string parameterName)
		{
			return TraceException(new ArgumentOutOfRangeException(parameterName));
		}

		internal static Exception IndexOutOfRange(int index)
		{
			return TraceException(new IndexOutOfRangeException("Invalid index " + index + "."));
		}

		internal static Exception InvalidCast()
		{
			return TraceException(new InvalidCastException("Specified cast is not valid."));
		}

		/// <summary>
		/// With the default null message, InvalidOperationException uses the framework's default
		/// text.
		/// </summary>
		internal static Exception InvalidOperation(string message = null)
		{
			return TraceException(new InvalidOperationException(message));
		}

		internal static Exception NotSupported()
		{
			return TraceException(new NotSupportedException());
		}

		internal static Exception Overflow()
		{
			return TraceException(new OverflowException());
		}

		/// <summary>
		/// Builds the same InvalidOperationException as InvalidOperation(message).
		/// </summary>
		internal static Exception DataProvider(string message)
		{
			return TraceException(new InvalidOperationException(message));
		}

		internal static Exception ArrayLength_InvalidParameterValue(string parameterName)
		{
			return Argument("The value of parameter " + parameterName + " has an invalid array length.");
		}

		internal static Exception ArrayLength_InvalidValue(string parameterName, int length)
		{
			// length is the count the value actually has: parameter p1 holding 3 values gives "The
			// array of parameter p1 has 3 values, which does not match the array length."
			return Argument("The array of parameter " + parameterName + " has " + length + " values, which does not match the array length.");
		}

		internal static Exception CollectionNullValue(string parameter, Type collection, Type itemType)
		{
			// The two-argument ArgumentNullException constructor keeps both ParamName and the
			// custom text. Types are named by Name, not FullName, so no namespace appears.
			return TraceException(new ArgumentNullException(parameter, "The " + collection.Name + " only accepts non-null " + itemType.Name + " objects."));
		}

		internal static Exception CollectionUniqueValue(Type itemType, string propertyName, string propertyValue)
		{
			return Argument("The " + itemType.Name + "." + propertyName + " is required to be unique; '" + propertyValue + "' already exists in the collection.");
		}

		internal static Exception ColumnNotUpdatable(string column)
		{
			return InvalidOperation("The column " + column + " cannot be updated.");
		}

		internal static Exception CommandTextRequired(string method)
		{
			return InvalidOperation(method + ": CommandText property has not been initialized.");
		}

		internal static Exception ConnectionRequired(string method)
		{
			return InvalidOperation(method + ": Connection property has not been initialized.");
		}

		internal static Exception ConnectionAlreadyOpen(ConnectionState state)
		{
			// The state is printed by its enum name, so ConnectionState.Open gives "(state=Open)".
			return InvalidOperation("The connection is already open (state=" + state + ").");
		}

		internal static Exception ConnectionBusyWithUpdateBatch(string method)
		{
			return InvalidOperation(method + " requires the connection not to be busy with an update batch.");
		}

		internal static Exception ClosedConnectionError()
		{
			return InvalidOperation("The connection is closed.");
		}

		internal static Exception CursorClosed(string method)
		{
			return InvalidOperation("Invalid attempt to call " + method + " when the cursor is closed.");
		}

		internal static Exception DataReaderClosed(string method)
		{
			return InvalidOperation("Invalid attempt to call " + method + " when the reader is closed.");
		}

		internal static Exception DataReaderNoData()
		{
			return InvalidOperation("No data exists for the row/column.");
		}

		internal static Exception DbTypeNotSupported(DbType dbType, Type enumType)
		{
			return Argument("No mapping exists from DbType " + dbType + " to a known " + enumType.Name + ".");
		}

		internal static Exception DDTypeNotSupported(object ddType, Type enumType)
		{
			return Argument("No mapping exists from " + enumType.Name + " " + ddType + ".");
		}

		internal static Exception DeriveParametersNotSupported(IDbCommand command)
		{
			// Reads command.CommandType, so command must not be null. CommandType.Text ends the
			// message with "not CommandType.Text."
			return Argument("DeriveParameters only supports CommandType.StoredProcedure, not CommandType." + command.CommandType + ".");
		}

		internal static Exception EmptyDatabaseName()
		{
			return Argument("Database cannot be null, the empty string, or a string of only whitespace.");
		}

		internal static Exception IdentifierIsNotQuoted()
		{
			return Argument("The identifier is not quoted.");
		}

		internal static Exception InvalidCommandType(CommandType value)
		{
			// The value is kept as ActualValue and printed as an int, so an undefined
			// (CommandType)99 shows as 99.
			return TraceException(new ArgumentOutOfRangeException("CommandType", value, "The CommandType value " + (int)value + " is not valid."));
		}

		internal static Exception InvalidConnectionOption(string key)
		{
			return Argument("Invalid value for connection option '" + key + "'.");
		}

		internal static Exception InvalidDataType(TypeCode typeCode)
		{
			return Argument("The parameter data type of " + typeCode + " is invalid.");
		}

		internal static Exception InvalidRootTag(string value)
		{
			return Argument("Invalid root tag '" + value + "'.");
		}

		internal static Exception InvalidSourceBufferIndex(int maxLength, long sourceOffset)
		{
			return Argument("Invalid source buffer (size of " + maxLength + ") offset: " + sourceOffset + ".");
		}

		internal static Exception InvalidXmlCommandText(string value)
		{
			return Argument("Invalid XML command text '" + value + "'.");
		}

		internal static Exception NeedsScrollableCursor(string method = null)
		{
			// A null method falls back to "The operation": NeedsScrollableCursor() gives "The
			// operation needs a scrollable cursor."
			return InvalidOperation((method == null ? "The operation" : method) + " needs a scrollable cursor.");
		}

		internal static Exception NeedsUpdatableCursor(string method = null)
		{
			return InvalidOperation((method == null ? "The operation" : method) + " needs an updatable cursor.");
		}

		internal static Exception NoConnectionString()
		{
			return InvalidOperation("The ConnectionString property has not been initialized.");
		}

		internal static Exception NonSeqByteAccess(long badIndex, long currIndex, string method)
		{
			// With currIndex 100, badIndex 50 and method "GetBytes", the message says GetBytes at
			// 50 is invalid and only index 100 or greater may be read.
			return InvalidOperation("Invalid " + method + " attempt at dataIndex '" + badIndex + "'. With CommandBehavior.SequentialAccess, you may only read from dataIndex '" + currIndex + "' or greater.");
		}

		internal static Exception OpenConnectionPropertySet(string property, ConnectionState state)
		{
			return InvalidOperation("Not allowed to change the '" + property + "' property. The connection's current state is " + state + ".");
		}

		internal static Exception OpenConnectionRequired(string method, ConnectionState state)
		{
			return InvalidOperation(method + " requires an open and available Connection. The connection's current state is " + state + ".");
		}

		internal static Exception ParallelTransactionsNotSupported(IDbConnection connection)
		{
			// GetType().Name gives the runtime class, so a derived connection appears under its
			// own name.
			return InvalidOperation(connection.GetType().Name + " does not support parallel transactions.");
		}

		internal static Exception PropertyOrKeywordNotSupported(string name)
		{
			return Argument("The property or keyword '" + name + "' is not supported by the server.");
		}

		internal static Exception RowsHasBeenDeleted(string method)
		{
			return InvalidOperation(method + ": the row has been deleted.");
		}

		internal static Exception TransactionConnectionMismatch()
		{
			return InvalidOperation("The transaction is either not associated with the current connection or has been completed.");
		}

		internal static Exception TransactionRequired()
		{
			return InvalidOperation("The command requires a transaction when the connection is in a pending local transaction.");
		}

		internal static Exception TransactionZombied(IDbTransaction transaction)
		{
			return InvalidOperation("This " + transaction.GetType().Name + " has completed; it is no longer usable.");
		}

		internal static Exception UnknownDataType(Type dataType)
		{
			// FullName includes the namespace, unlike the short Name used by CollectionNullValue.
			return Argument("No mapping exists from object type " + dataType.FullName + " to a known managed provider native type.");
		}

		internal static Exception UnknownDataTypeCode(Type dataType, TypeCode typeCode)
		{
			// typeCode is printed as its integer value, not its enum name.
			return Argument("Unable to handle an unknown TypeCode " + (int)typeCode + " returned by Type " + dataType.FullName + ".");
		}

		internal static Exception UpdateNotSupportedWhenChainingOn()
		{
			return InvalidOperation("Update is not supported while chaining is on.");
		}

		internal static Exception U2BulkCopy_DestinationNotExist(string column)
		{
			return InvalidOperation("The destination column '" + column + "' does not exist.");
		}

		internal static Exception U2BulkCopy_SourceNotExist(string column)
		{
			return InvalidOperation("The source column '" + column + "' does not exist.");
		}

		internal static Exception U2BulkCopy_MappingConflict(object sourceName, string sourceColumn, string destinationColumn)
		{
			// sourceName is an object formatted with ToString, so it can be a name or an ordinal.
			// The source and destination column strings are quoted as given.
			return InvalidOperation("The mapping of source column '" + sourceName + "' (" + sourceColumn + ") to destination column '" + destinationColumn + "' conflicts with another mapping.");
		}

		internal static Exception U2BulkCopy_NumSrcColumnsGtDest()
		{
			return InvalidOperation("The source has more columns than the destination.");
		}

		internal static Exception U2MetaDataFactory_TooManyRestrictions(string collectionName)
		{
			return Argument("More restrictions were provided than the requested schema ('" + collectionName + "') supports.");
		}

		/// <summary>
		/// Same type as Overflow(), but with a message instead of the framework default.
		/// </summary>
		internal static Exception U2Types_DecimalOverflow()
		{
			return TraceException(new OverflowException("Decimal overflow."));
		}

		internal static Exception DB2_ExclusiveUseOfConnection(string className)
		{
			return InvalidOperation(className + " needs exclusive use of the connection.");
		}

		internal static Exception DB2_NoMoreData()
		{
			return InvalidOperation("No more data.");
		}

		internal static Exception DB2_ObjectNotAccessibleFromCurrentRow()
		{
			return InvalidOperation("The object is not accessible from the current row.");
		}
	}
}
