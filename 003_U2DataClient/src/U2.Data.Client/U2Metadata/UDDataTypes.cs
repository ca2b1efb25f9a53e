/*
 * Builds the fixed catalogue of column types the client reports for the server. GetDataTypes first
 * confirms that the connection exists and is open, then creates twelve U2DataTypes records, one
 * per type name, and returns them in a new list on each call. Nothing is read from the server, so
 * the connection is only a gate. Each record pairs a type name and its native name with a numeric
 * ProviderDbType, a .NET type name, size and scale limits, creation parameters and literal
 * delimiters. Any failure, including the two guard exceptions, is traced at Error level and
 * rethrown.
 */
using System;
using System.Collections.Generic;
using U2.Data.Client;
using U2.Data.Client.Common;
using System.Net.Sockets;


namespace U2.Data.Client.U2Metadata
{
    ///<summary>
    /// This class describes the UniData data types and the .NET data types they map to.
    ///</summary>
    ///<exclude/>
    internal class UDDataTypes : UDRoot
    {
        #region Public Methods


        ///<summary>
        /// Get the datatypes supported by the UniData database server.
        ///</summary>
        /// <param name="pCon">U2Connection object</param>
        /// <returns>List of DataType objects</returns>
        public List<U2DataTypes> GetDataTypes(U2Connection pCon)
        {
            // Created before the try so the steps below fill it and it can be returned after the
            // catch; a new list is built on each call, so a caller may change it without affecting
            // later calls.
            List<U2DataTypes> lDataTypes = new List<U2DataTypes>();
            try
            {
                // The null check must come before IsOpen, because reading IsOpen through a null
                // reference would raise a NullReferenceException instead of the argument
                // exception.
                if (pCon == null)
                {
                    throw new ArgumentNullException("U2Connection in null.");
                }

                // A connection that exists but is closed is rejected with a general Exception;
                // like the null case, it is traced by the catch below before it reaches the
                // caller.
                if (!pCon.IsOpen)
                {
                    throw new System.Exception("U2Connection is not open");
                }

                // One U2DataTypes instance is filled per type and added to the list, and the
                // variable is then pointed at a new instance, so each list element is a distinct
                // object. ProviderDbType runs from 1 to 12 in the order the records are added, so
                // a record's index in the returned list is ProviderDbType minus one; for example
                // REAL, with ProviderDbType 7, sits at index 6.
                U2DataTypes lDt = new U2DataTypes();
                lDt.TypeName = "CHAR";
                lDt.ProviderDbType = 1;
                lDt.ColumnSize = 254;
                lDt.CreateFormat = null;
                // CreateParameters names the values a column definition of this type takes: CHAR
                // and VARCHAR take SIZE, NUMERIC and DECIMAL take PRECISION,SCALE, FLOAT takes
                // PRECISION, and the remaining types take none (null).
                lDt.CreateParameters = "SIZE";
                // The .NET type is stored as its full name string, here System.String, not as a
                // Type object, so consumers compare or resolve it by name.
                lDt.DataType = typeof(string).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                // Only the two string types, CHAR and VARCHAR, set IsUnsigned to true; every
                // numeric and date type below sets it to false.
                lDt.IsUnsigned = true;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                // CHAR and VARCHAR are the only entries with literal delimiters, each set to a
                // string of two double-quote characters; all other types leave LiteralPrefix and
                // LitteralSuffix null. IsLiteralsSupported stays false for every entry.
                lDt.LiteralPrefix = "\"\"";
                lDt.LitteralSuffix = "\"\"";
                lDt.NativeDataType = "CHAR";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // NUMERIC and DECIMAL carry identical settings apart from their names and
                // ProviderDbType (2 and 3): both map to System.Decimal with ColumnSize 38 and a
                // scale range of 0 to 9.
                lDt.TypeName = "NUMERIC";
                lDt.ProviderDbType = 2;
                lDt.ColumnSize = 38;
                lDt.CreateFormat = null;
                lDt.CreateParameters = "PRECISION,SCALE";
                lDt.DataType = typeof(decimal).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                // A MaximumScale of 9 with a MinimumScale of 0 is reported only for NUMERIC and
                // DECIMAL; every other type reports 0 for both.
                lDt.MaximumScale = 9;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "NUMERIC";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                lDt.TypeName = "DECIMAL";
                lDt.ProviderDbType = 3;
                lDt.ColumnSize = 38;
                lDt.CreateFormat = null;
                lDt.CreateParameters = "PRECISION,SCALE";
                lDt.DataType = typeof(decimal).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 9;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "DECIMAL";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // INTEGER maps to System.Int32 and SMALLINT to System.Int16; neither takes
                // creation parameters, and their ColumnSize values are 10 and 5.
                lDt.TypeName = "INTEGER";
                lDt.ProviderDbType = 4;
                lDt.ColumnSize = 10;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(int).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "INTEGER";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                lDt.TypeName = "SMALLINT";
                lDt.ProviderDbType = 5;
                lDt.ColumnSize = 5;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(Int16).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "SMALLINT";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // FLOAT and DOUBLE PRECISION both map to System.Double with ColumnSize 15 and
                // IsBestMatch true, so a lookup from the .NET type to a server type finds two
                // candidates; a first-match search over the list returns FLOAT, because it is
                // added earlier. Only FLOAT accepts a PRECISION parameter.
                lDt.TypeName = "FLOAT";
                lDt.ProviderDbType = 6;
                lDt.ColumnSize = 15;
                lDt.CreateFormat = null;
                lDt.CreateParameters = "PRECISION";
                lDt.DataType = typeof(double).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "FLOAT";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // REAL is the only entry mapped to System.Single, and it has ColumnSize 7.
                lDt.TypeName = "REAL";
                lDt.ProviderDbType = 7;
                lDt.ColumnSize = 7;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(float).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "REAL";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                lDt.TypeName = "DOUBLE PRECISION";
                lDt.ProviderDbType = 8;
                lDt.ColumnSize = 15;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(double).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "DOUBLE PRECISION";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // DATE and TIMESTAMP both map to System.DateTime, with ColumnSize 10 and 26, while
                // TIME maps to System.TimeSpan; none of the three takes creation parameters.
                lDt.TypeName = "DATE";
                lDt.ProviderDbType = 9;
                lDt.ColumnSize = 10;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(DateTime).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "DATE";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                lDt.TypeName = "TIME";
                lDt.ProviderDbType = 10;
                lDt.ColumnSize = 8;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(TimeSpan).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "TIME";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                lDt.TypeName = "TIMESTAMP";
                lDt.ProviderDbType = 11;
                lDt.ColumnSize = 26;
                lDt.CreateFormat = null;
                lDt.CreateParameters = null;
                lDt.DataType = typeof(DateTime).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = false;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = null;
                lDt.LitteralSuffix = null;
                lDt.NativeDataType = "TIMESTAMP";
                lDataTypes.Add(lDt);
                //--------------
                lDt = new U2DataTypes();
                // VARCHAR repeats the CHAR settings except for its name, ProviderDbType 12 and a
                // ColumnSize of 65535 rather than 254, so both string types map to System.String
                // and take SIZE.
                lDt.TypeName = "VARCHAR";
                lDt.ProviderDbType = 12;
                lDt.ColumnSize = 65535;
                lDt.CreateFormat = null;
                lDt.CreateParameters = "SIZE";
                lDt.DataType = typeof(string).FullName;
                lDt.IsAutoincrementable = false;
                lDt.IsBestMatch = true;
                lDt.IsCaseSensitive = true;
                lDt.IsFixedLength = true;
                lDt.IsFixedPrecisionScale = true;
                lDt.IsLong = false;
                lDt.IsNullable = true;
                lDt.IsSearchable = true;
                lDt.IsSearchableWithLike = true;
                lDt.IsUnsigned = true;
                lDt.MaximumScale = 0;
                lDt.MinimumScale = 0;
                lDt.IsConcurrencyType = false;
                lDt.IsLiteralsSupported = false;
                lDt.LiteralPrefix = "\"\"";
                lDt.LitteralSuffix = "\"\"";
                lDt.NativeDataType = "VARCHAR";
                lDataTypes.Add(lDt);

            }
            catch (Exception e)
            {
                // The message and stack trace are written only when the Error trace level is
                // enabled. The same exception object is then rethrown, so callers receive the
                // ArgumentNullException or Exception raised above with its type unchanged.
                UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
                throw e;
            }
            // Reached only when all twelve records were added; on any exception the method leaves
            // through the catch, and no partial list is returned.
            return lDataTypes;
            
        }
        
        #endregion Public Methods
    }
}
