using System;
using System.Data;
using System.Data.Common;

namespace U2.Data.Client
{
	/// <summary>
	/// The builder that U2CommandBuilder hands its work to: the INSERT, UPDATE and DELETE statements of the table
	/// that the adapter's select command reads, written by DbCommandBuilder from the query's schema, with ? markers.
	/// Parameter types follow the values.
	/// </summary>
	internal sealed class CommandBuilder : DbCommandBuilder
	{
		/// <summary>
		/// Returns the INSERT statement of the given columns of the select command (their ordinals), with their values.
		/// </summary>
		internal DbCommand GetInsertCommand(int[] pColumns)
		{
			DbCommand lSelect = DataAdapter.SelectCommand;
			DataTable lSchema = GetSchemaTable(lSelect);
			DbCommand lCommand = lSelect.Connection.CreateCommand();
			string[] lNames = new string[pColumns.Length];
			for (int i = 0; i < pColumns.Length; i++)
			{
				DataRow lColumn = lSchema.Rows[pColumns[i]];
				lNames[i] = QuotePrefix + lColumn["BaseColumnName"] + QuoteSuffix;
				DbParameter lParameter = lCommand.CreateParameter();
				lParameter.ParameterName = GetParameterName(i + 1);
				lParameter.SourceColumn = (string)lColumn["ColumnName"];
				lCommand.Parameters.Add(lParameter);
			}
			lCommand.CommandText = "INSERT INTO " + QuotePrefix + lSchema.Rows[0]["BaseTableName"] + QuoteSuffix
				+ " (" + string.Join(", ", lNames) + ") VALUES (" + string.Join(", ", Array.ConvertAll(lNames, n => "?")) + ")";
			return lCommand;
		}

		protected override void ApplyParameterInfo(DbParameter pParameter, DataRow pRow, StatementType pStatementType, bool pWhereClause)
		{
		}

		protected override string GetParameterName(int pOrdinal)
		{
			return "@p" + pOrdinal;
		}

		protected override string GetParameterName(string pName)
		{
			return "@" + pName;
		}

		protected override string GetParameterPlaceholder(int pOrdinal)
		{
			return "?";
		}

		protected override void SetRowUpdatingHandler(DbDataAdapter pAdapter)
		{
		}
	}
}
