using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the columns of UniVerse tables and views, as CALL *HS.OLEDBINFO('COLS', ...) lists them.
	/// </summary>
	internal class UVColumn : UVRoot
	{
		/// <summary>
		/// Gets the columns of the tables whose schema, name and column name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pCatalog">The catalog (UniVerse has none).</param>
		/// <param name="pSchema">The schema pattern ("." for the connection's account).</param>
		/// <param name="pTableName">The table name pattern.</param>
		/// <param name="pColumnName">The column name pattern (empty for all).</param>
		/// <returns>One U2Column a column.</returns>
		public List<U2Column> GetColumns(U2Connection pCon, string pCatalog, string pSchema, string pTableName, string pColumnName)
		{
			List<U2Column> lColumns = new List<U2Column>();
			// The three placeholders bind, in order, to pSchema, pTableName and pColumnName;
			// pCatalog is never sent to the server. The delegate runs once per returned row.
			ReadRows(pCon, "call *HS.OLEDBINFO('COLS', ?, ?, ?, '', '1', '', 0, 1)", delegate (U2DataReader pReader)
			{
				U2Column lColumn = new U2Column();
				// Catalog and Database, Table and TableName, and MaxLength and Precision are each
				// filled from one column.
				lColumn.Catalog = lColumn.Database = GetStringFromReader(pReader, "TABLE_CAT");
				lColumn.Schema = GetStringFromReader(pReader, "TABLE_SCHEM");
				lColumn.Table = lColumn.TableName = GetStringFromReader(pReader, "TABLE_NAME");
				lColumn.Name = GetStringFromReader(pReader, "COLUMN_NAME");
				lColumn.DataTypeInt = GetIntFromReader(pReader, "DATA_TYPE");
				lColumn.DataType = GetStringFromReader(pReader, "TYPE_NAME");
				lColumn.MaxLength = lColumn.Precision = GetIntFromReader(pReader, "COLUMN_SIZE");
				lColumn.BufferLength = GetIntFromReader(pReader, "BUFFER_LENGTH");
				lColumn.Scale = GetIntFromReader(pReader, "DECIMAL_DIGITS");
				lColumn.Remarks = GetStringFromReader(pReader, "REMARKS");
				lColumn.DefaultValue = GetStringFromReader(pReader, "COLUMN_DEF");
				lColumn.SqlDataType = GetIntFromReader(pReader, "SQL_DATA_TYPE");
				lColumn.SqlDatetimeSub = GetIntFromReader(pReader, "SQL_DATETIME_SUB");
				lColumn.CharOctelLength = GetIntFromReader(pReader, "CHAR_OCTET_LENGTH");
				lColumn.Ordinal = GetIntFromReader(pReader, "ORDINAL_POSITION");
				lColumn.IsNullable = GetStringFromReader(pReader, "IS_NULLABLE");
				// Anything other than exactly "NO", including an empty value, counts as nullable.
				lColumn.IsNullableAsBoolean = lColumn.IsNullable != "NO";
				lColumns.Add(lColumn);
			}, pSchema, pTableName, pColumnName);
			return lColumns;
		}

		/// <summary>
		/// Gets the columns of the tables whose schema, name and column name match the patterns.
		/// </summary>
		public List<U2Column> GetColumns(U2Connection pCon, string pSchema, string pTableName, string pColumnName)
		{
			return GetColumns(pCon, string.Empty, pSchema, pTableName, pColumnName);
		}

		/// <summary>
		/// Gets the columns of every table whose name matches the pattern ("%" for all) in a schema.
		/// </summary>
		public List<U2Column> GetColumnsForAllTables(U2Connection pCon, string pSchema, string pTableName, string pColumnName)
		{
			// Same call as the four-argument GetColumns; the table pattern alone decides which
			// tables are included.
			return GetColumns(pCon, string.Empty, pSchema, pTableName, pColumnName);
		}

		/// <summary>
		/// Gets the columns of the views whose schema, name and column name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pCatalog">The catalog (UniVerse has none).</param>
		/// <param name="pSchema">The schema pattern ("." for the connection's account).</param>
		/// <param name="pViewName">The view name pattern.</param>
		/// <param name="pColumnName">The column name pattern (empty for all).</param>
		/// <returns>One U2ViewColumn a column.</returns>
		public List<U2ViewColumn> GetViewColumns(U2Connection pCon, string pCatalog, string pSchema, string pViewName, string pColumnName)
		{
			List<U2ViewColumn> lViewColumns = new List<U2ViewColumn>();
			foreach (U2Column lColumn in GetColumns(pCon, pCatalog, pSchema, pViewName, pColumnName))
			{
				U2ViewColumn lViewColumn = new U2ViewColumn();
				// Properties are copied first, then the view-specific names are set: DataType here
				// takes the integer type code and TypeName the type name.
				CopyProperties(lColumn, lViewColumn);
				lViewColumn.View = lColumn.TableName;
				lViewColumn.DataType = lColumn.DataTypeInt;
				lViewColumn.TypeName = lColumn.DataType;
				lViewColumn.Nullable = lColumn.IsNullable;
				lViewColumn.IsNullable = lColumn.IsNullableAsBoolean;
				lViewColumns.Add(lViewColumn);
			}
			return lViewColumns;
		}
	}
}
