using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

using U2.Data.Client.Common;
using U2.Data.Client.U2Abstract;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Base of the UniVerse metadata classes: the schema of a connection and the SQL tables of an account.
	/// </summary>
	internal abstract class UVRoot : U2Root
	{
		private static Dictionary<string, List<U2SQLTAB>> m_U2SQLTABList = new Dictionary<string, List<U2SQLTAB>>();

		/// <summary>
		/// Gets the schema the connection names first, or an empty string.
		/// </summary>
		protected static string GetSchemaName(U2Connection pCon)
		{
			string lSchemaName = "";
			if (pCon.SchemaCollection != null && pCon.SchemaCollection.Count > 0)
			{
				lSchemaName = pCon.SchemaCollection[0];
			}
			return lSchemaName;
		}

		/// <summary>
		/// Gets the SQL tables of the connection's account (table, base file, expression, association, select list,
		/// access and description), as CALL *HS.FILEINFO('','SQLTAB','1') lists them; read once per account.
		/// </summary>
		internal static List<U2SQLTAB> GetU2SQLTAB(U2Connection pCon, string pSchema)
		{
			List<U2SQLTAB> lRowFileList;
			string lDBName = pCon.Database;
			lock (m_U2SQLTABList)
			{
				if (m_U2SQLTABList.TryGetValue(lDBName, out lRowFileList))
				{
					return lRowFileList;
				}
			}
			lRowFileList = new List<U2SQLTAB>();
			try
			{
				U2Command lU2Command = pCon.CreateCommand();
				lU2Command.CommandText = "CALL *HS.FILEINFO('','SQLTAB','1')";
				DataTable lDataTable = new DataTable();
				lDataTable.Load(lU2Command.ExecuteReader());
				foreach (DataRow lDataRow in lDataTable.Rows)
				{
					string[] lValues = Regex.Split((string)lDataRow[0], ",(?=(?:[^']*'[^']*')*[^']*$)");
					for (int i = 0; i < lValues.Length; i++)
					{
						lValues[i] = lValues[i].Replace("'", "");
					}
					U2SQLTAB lU2SQLTAB = new U2SQLTAB();
					lU2SQLTAB.TableName = lValues[0];
					lU2SQLTAB.BaseFileName = lValues[1];
					lU2SQLTAB.TableExpression = lValues[2];
					lU2SQLTAB.Association = lValues[3];
					lU2SQLTAB.SlistName = lValues[4];
					lU2SQLTAB.AccessSetting = lValues[5];
					lU2SQLTAB.Description = lValues[6];
					lU2SQLTAB.TableType = lValues[2].Length == 0 ? "TABLE" : "VIEW";
					lRowFileList.Add(lU2SQLTAB);
				}
			}
			catch (Exception e)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), "GetU2SQLTAB:" + e.Message + e.StackTrace);
				return lRowFileList;
			}
			lock (m_U2SQLTABList)
			{
				m_U2SQLTABList[lDBName] = lRowFileList;
			}
			return lRowFileList;
		}
	}
}
