using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the views of a UniVerse schema.
	/// </summary>
	internal class UVView : UVRoot
	{
		/// <summary>
		/// Gets the views whose schema and name match the patterns.
		/// </summary>
		public List<U2View> GetViews(U2Connection pCon, string pSchema, string pViewName, string pTableType)
		{
			// UniVerse has no catalog, so this overload passes an empty one to the five-argument
			// form.
			return GetViews(pCon, string.Empty, pSchema, pViewName, pTableType);
		}

		/// <summary>
		/// Gets the views whose schema and name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pCatalog">The catalog (UniVerse has none).</param>
		/// <param name="pSchema">The schema pattern ("." for the connection's account).</param>
		/// <param name="pViewName">The view name pattern.</param>
		/// <param name="pTableType">VIEW.</param>
		/// <returns>One U2View a view.</returns>
		public List<U2View> GetViews(U2Connection pCon, string pCatalog, string pSchema, string pViewName, string pTableType)
		{
			List<U2View> lViews = new List<U2View>();
			// Views are listed as tables of the requested type. CopyProperties turns each into a
			// U2View, one per table, in the order GetTables returns them.
			foreach (U2Table lTable in new UVTable().GetTables(pCon, pCatalog, pSchema, pViewName, pTableType))
			{
				U2View lView = new U2View();
				CopyProperties(lTable, lView);
				lViews.Add(lView);
			}
			return lViews;
		}
	}
}
