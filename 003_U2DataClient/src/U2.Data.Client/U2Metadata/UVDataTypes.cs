/*
 * Builds a fixed list of twelve SQL data type descriptions, in the order CHAR, NUMERIC, DECIMAL,
 * INTEGER, SMALLINT, FLOAT, REAL, DOUBLE PRECISION, DATE, TIME, TIMESTAMP and VARCHAR, with
 * ProviderDbType running from 1 to 12 in that order. The connection is only checked for null and
 * for being open; nothing is read from it, so every open connection gets the same result. Any
 * exception raised while checking or building is traced at error level and then thrown again to
 * the caller.
 */
using System;
using System.Collections.Generic;

using U2.Data.Client;
using U2.Data.Client.Common;
using U2.Data.Client.U2Metadata;

namespace U2.Data.Client.U2Metadata
{ 
	/// <summary>
	/// Holds no fields of its own, so the single method can be called repeatedly or on a shared
	/// instance without carrying state between calls.
	/// </summary>
	internal class UVDataTypes : UVRoot
	{
		/// <summary>
		/// Each call allocates a new list and new U2DataTypes objects, so a caller may change the
		/// returned entries without affecting later calls. Returns twelve entries on success and
		/// throws otherwise.
		/// </summary>
		public List<U2DataTypes> GetDataTypes( U2Connection pCon )
		{
			// The list is created before the try block but only returned after the last Add
			// succeeds, so a caller never receives a partly filled list.
			List<U2DataTypes> arrDataTypes = new List<U2DataTypes>();
			try
			{
				// This check sits inside the try, so a null connection also passes through the
				// catch below and is traced before it propagates.
				if( pCon == null )
				{ throw new ArgumentNullException( "U2Connection in null." ); }

				// A closed connection raises a plain Exception, not a more specific type, and is
				// likewise traced by the catch below.
				if( pCon.IsOpen == false )
				{ throw new Exception( "U2Connection is not open" ); }

				//==TypeName==ProviderDbType==ColumnSize==CreateFormat==CreateParameters==DataType==
				//==IsAutoincrementable==IsBestMatch==IsCaseSensitive==IsConcurrencyType==IsFixedLength==
				//==IsFixedPrecisionScale==IsLiteralsSupported==IsLong==IsNullable==IsSearchable==
				//==IsSearchableWithLike==IsUnsigned==LiteralPrefix==LitteralSuffix==
				//==MaximumScale==MinimumScale==NativeDataType

				// CHAR
				U2DataTypes tmpDT = new U2DataTypes();
				// CHAR declares a single SIZE create parameter and a ColumnSize of 254.
				tmpDT.TypeName = "CHAR";
				tmpDT.ProviderDbType = 1;
				tmpDT.ColumnSize = 254;
				// CreateFormat stays null for every entry in the list, so anything that builds
				// column definitions cannot rely on it.
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = "SIZE";
				// DataType holds the full type name as a string, here "System.String", rather than
				// a Type object; consumers must resolve it by name.
				tmpDT.DataType = typeof( System.String ).FullName;
				tmpDT.IsAutoincrementable = false;
				// All entries share the same boolean flags except IsUnsigned, which is true only
				// for CHAR and VARCHAR.
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = true;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				// The prefix and suffix are each the two-character string of two double-quote
				// marks. Only CHAR and VARCHAR set them; every other entry leaves both null.
				tmpDT.LiteralPrefix = "\"\"";
				tmpDT.LitteralSuffix = "\"\"";
				tmpDT.NativeDataType = "CHAR";
				// The entry is added only once all of its fields are set, and tmpDT is then
				// pointed at a fresh object, so no two list entries share an instance.
				arrDataTypes.Add( tmpDT );

				// NUMERIC
				tmpDT = new U2DataTypes();
				// NUMERIC and DECIMAL differ only in name and ProviderDbType. Both map to
				// System.Decimal with ColumnSize 38, PRECISION and SCALE create parameters, and a
				// scale range of 0 to 9.
				tmpDT.TypeName = "NUMERIC";
				tmpDT.ProviderDbType = 2;
				tmpDT.ColumnSize = 38;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = "PRECISION,SCALE";
				tmpDT.DataType = typeof( System.Decimal ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				// These two types are the only entries with a MaximumScale above zero.
				// MinimumScale is 0 for every entry.
				tmpDT.MaximumScale = 9;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "NUMERIC";
				arrDataTypes.Add( tmpDT );
			
				// DECIMAL
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "DECIMAL";
				tmpDT.ProviderDbType = 3;
				tmpDT.ColumnSize = 38;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = "PRECISION,SCALE";
				tmpDT.DataType = typeof( System.Decimal ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 9;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "DECIMAL";
				arrDataTypes.Add( tmpDT );


				// INTEGER
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "INTEGER";
				tmpDT.ProviderDbType = 4;
				// ColumnSize 10 matches the digit count of Int32.MaxValue, 2147483647, which has
				// ten digits.
				tmpDT.ColumnSize = 10;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				tmpDT.DataType = typeof( System.Int32 ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "INTEGER";
				arrDataTypes.Add( tmpDT );

				// SMALLINT
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "SMALLINT";
				tmpDT.ProviderDbType = 5;
				// ColumnSize 5 matches the digit count of Int16.MaxValue, 32767.
				tmpDT.ColumnSize = 5;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				tmpDT.DataType = typeof( System.Int16 ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "SMALLINT";
				arrDataTypes.Add( tmpDT );

				// FLOAT
				tmpDT = new U2DataTypes();
				// FLOAT and DOUBLE PRECISION both map to System.Double with ColumnSize 15, but
				// only FLOAT takes a PRECISION create parameter.
				tmpDT.TypeName = "FLOAT";
				tmpDT.ProviderDbType = 6;
				tmpDT.ColumnSize = 15;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = "PRECISION";
				tmpDT.DataType = typeof( System.Double ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "FLOAT";
				arrDataTypes.Add( tmpDT );

				// REAL
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "REAL";
				tmpDT.ProviderDbType = 7;
				// REAL is the only entry mapped to System.Single, and its ColumnSize of 7 is
				// smaller than the 15 used by the two Double-backed types.
				tmpDT.ColumnSize = 7;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				tmpDT.DataType = typeof( System.Single ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "REAL";
				arrDataTypes.Add( tmpDT );

				// DOUBLE PRECISION 
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "DOUBLE PRECISION";
				tmpDT.ProviderDbType = 8;
				tmpDT.ColumnSize = 15;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				tmpDT.DataType = typeof( System.Double ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "DOUBLE PRECISION";
				arrDataTypes.Add( tmpDT );

				// DATE
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "DATE";
				tmpDT.ProviderDbType = 9;
				tmpDT.ColumnSize = 10;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				// DATE and TIMESTAMP both map to System.DateTime, so the DataType string alone
				// cannot tell them apart; ProviderDbType 9 versus 11 and NativeDataType can.
				tmpDT.DataType = typeof( System.DateTime ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "DATE";
				arrDataTypes.Add( tmpDT );

				// TIME 
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "TIME";
				tmpDT.ProviderDbType = 10;
				tmpDT.ColumnSize = 8;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				// TIME maps to System.TimeSpan rather than DateTime, so code converting TIME
				// values must expect a duration-style value.
				tmpDT.DataType = typeof( System.TimeSpan ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "TIME"; 
				arrDataTypes.Add( tmpDT );

				// TIMESTAMP 
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "TIMESTAMP";
				tmpDT.ProviderDbType = 11;
				// TIMESTAMP has ColumnSize 26, the widest of the three date and time entries; DATE
				// uses 10 and TIME uses 8.
				tmpDT.ColumnSize = 26;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = null;
				tmpDT.DataType = typeof( System.DateTime ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = false;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = null;
				tmpDT.LitteralSuffix = null;
				tmpDT.NativeDataType = "TIMESTAMP";
				arrDataTypes.Add( tmpDT );


				// VARCHAR
				tmpDT = new U2DataTypes();
				tmpDT.TypeName = "VARCHAR";
				tmpDT.ProviderDbType = 12;
				// 65535 equals 2^16 - 1, the largest ColumnSize in the list. The entry otherwise
				// mirrors CHAR, including the SIZE create parameter and the quote literals.
				tmpDT.ColumnSize = 65535;
				tmpDT.CreateFormat = null;
				tmpDT.CreateParameters = "SIZE";
				tmpDT.DataType = typeof( System.String ).FullName;
				tmpDT.IsAutoincrementable = false;
				tmpDT.IsBestMatch = true;
				tmpDT.IsCaseSensitive = true;
				tmpDT.IsFixedLength = true;
				tmpDT.IsFixedPrecisionScale = true;
				tmpDT.IsLong = false;
				tmpDT.IsNullable = true;
				tmpDT.IsSearchable = true;
				tmpDT.IsSearchableWithLike = true;
				tmpDT.IsUnsigned = true;
				tmpDT.MaximumScale = 0;
				tmpDT.MinimumScale = 0;
				tmpDT.IsConcurrencyType = false;
				tmpDT.IsLiteralsSupported = false;
				tmpDT.LiteralPrefix = "\"\"";
				tmpDT.LitteralSuffix = "\"\"";
				tmpDT.NativeDataType = "VARCHAR";
				arrDataTypes.Add( tmpDT );
				
			}
			catch( Exception ex )
			{
				// The trace is written only when the error-level condition returned by
				// GetTraceCond holds. The message and stack trace are joined with no separator
				// between them.
				UniTrace.WriteLineIf( UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), ex.Message + ex.StackTrace );
				// The exception is rethrown after tracing, so callers always see the failure and
				// never receive an empty or partial list.
				throw ex;
			}
			// Reached only when all twelve entries were added without an exception.
			return arrDataTypes;
		}
	}
}
