using System.Collections.Generic;

using U2.Data.Client.UO;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the cataloged subroutines of a UniVerse account: the records of its catalog space &amp;MAP&amp;.
	/// </summary>
	internal class UVSubroutine : UVRoot
	{
		/// <summary>
		/// Gets the subroutines natively: the record ids of &amp;MAP&amp;.
		/// </summary>
		/// <param name="pUniSession">A connected session.</param>
		/// <param name="pU2Account">The account.</param>
		/// <param name="pSchema">The schema the subroutines are listed under.</param>
		/// <param name="pMode">The access mode.</param>
		/// <returns>One U2Subroutine a subroutine.</returns>
		public List<U2Subroutine> GetSubroutines(UniSession pUniSession, U2Account pU2Account, string pSchema, U2AccessMode pMode)
		{
			List<U2Subroutine> lSubroutines = new List<U2Subroutine>();
			UniFile lMap = pUniSession.CreateUniFile("&MAP&");
			// Select fills the list with every record id of &MAP&.
			UniSelectList lUniSelectList = pUniSession.CreateUniSelectList(0);
			lUniSelectList.Select(lMap);
			string lRecordId = lUniSelectList.Next();
			// An id is added only while LastRecordRead stays false after the Next call that
			// returned it.
			while (!lUniSelectList.LastRecordRead)
			{
				lSubroutines.Add(NewSubroutine(lRecordId, pSchema));
				lRecordId = lUniSelectList.Next();
			}
			lMap.Close();
			return lSubroutines;
		}

		/// <summary>
		/// Gets the subroutines over SQL: SELECT NAME, WHO FROM &amp;MAP&amp;.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pU2Account">The account.</param>
		/// <param name="pSchema">The schema the subroutines are listed under.</param>
		/// <param name="pMode">The access mode.</param>
		/// <returns>One U2Subroutine a subroutine.</returns>
		public List<U2Subroutine> GetSubroutines(U2Connection pCon, U2Account pU2Account, string pSchema, U2AccessMode pMode)
		{
			List<U2Subroutine> lSubroutines = new List<U2Subroutine>();
			using (U2Command lU2Command = pCon.CreateCommand())
			{
				// NAME becomes the subroutine name, and WHO is read by column name as its catalog
				// name.
				lU2Command.CommandText = "SELECT NAME, WHO FROM &MAP&";
				using (U2DataReader lReader = lU2Command.ExecuteReader())
				{
					while (lReader.Read())
					{
						U2Subroutine lSubroutine = NewSubroutine(lReader.GetString(0), pSchema);
						lSubroutine.CatalogName = GetStringFromReader(lReader, "WHO");
						lSubroutines.Add(lSubroutine);
					}
				}
			}
			return lSubroutines;
		}

		/// <summary>
		/// Gets the subroutines of a schema over SQL, as the Entity Data Model designer lists them.
		/// </summary>
		public List<U2Subroutine> GetStoredProcedures(U2Connection pCon, string pSchema)
		{
			// The SQL overload reads no account, so null is passed.
			return GetSubroutines(pCon, null, pSchema, U2AccessMode.Uci);
		}

		private static U2Subroutine NewSubroutine(string pName, string pSchema)
		{
			U2Subroutine lSubroutine = new U2Subroutine();
			// Id and Name always hold the same value, and so do Schema and SchemaName.
			lSubroutine.Id = lSubroutine.Name = pName;
			lSubroutine.Schema = lSubroutine.SchemaName = pSchema;
			return lSubroutine;
		}
	}
}
