using System;
using System.Collections.Generic;

using U2.Data.Client.Common;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the schemas of a UniVerse account.
	/// </summary>
	internal class UVSchema : UVRoot
	{
		/// <summary>
		/// Gets the schema of an account read natively: the account itself.
		/// </summary>
		/// <param name="pU2Account">The account.</param>
		/// <returns>The account's schema.</returns>
		public List<U2Schema> GetSchemas(U2Account pU2Account)
		{
			List<U2Schema> lSchemaList = new List<U2Schema>();
			lSchemaList.Add(new U2Schema(pU2Account));
			return lSchemaList;
		}

		/// <summary>
		/// Gets the SQL schemas of the server, as CALL *HS.OLEDBINFO('ACCTS', ...) lists them.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pU2Account">The account the schemas belong to.</param>
		/// <returns>One U2Schema a schema.</returns>
		public List<U2Schema> GetSchemasUsingUci(U2Connection pCon, U2Account pU2Account)
		{
			if (pCon == null)
			{
				throw new ArgumentNullException("U2Connection in null.");
			}
			if (pCon.IsOpen == false)
			{
				throw new Exception("U2Connection is not open");
			}
			List<U2Schema> lU2SchemaList = new List<U2Schema>();
			try
			{
				using (U2Command lU2Command = pCon.CreateCommand())
				{
					// The row's first column is taken as the schema name.
					lU2Command.CommandText = "call *HS.OLEDBINFO('ACCTS', '', '', '', '', '1', '', 0, 1)";
					using (U2DataReader lReader = lU2Command.ExecuteReader())
					{
						while (lReader.Read())
						{
							U2Schema lSchema = new U2Schema();
							lSchema.SchemaName = lReader.GetString(0);
							lSchema.Account = pU2Account;
							lU2SchemaList.Add(lSchema);
						}
					}
				}
			}
			catch (Exception e)
			{
				UniTrace.WriteLineIf(UniTrace.GetTraceCond(System.Diagnostics.TraceLevel.Error), e.Message + e.StackTrace);
				// Rethrowing with throw keeps the original exception type and stack.
				throw;
			}
			return lU2SchemaList;
		}
	}
}
