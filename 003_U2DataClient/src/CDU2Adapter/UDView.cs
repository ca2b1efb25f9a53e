using System.Collections.Generic;

namespace U2.Data.Client.U2Metadata
{
	/// <summary>
	/// Gets the views of a UniData account.
	/// </summary>
	internal class UDView : UDRoot
	{
		/// <summary>
		/// Gets the views whose owner and name match the patterns.
		/// </summary>
		/// <param name="pCon">An open connection.</param>
		/// <param name="pSchema">The owner pattern ("." or "%" for any).</param>
		/// <param name="pViewName">The view name pattern.</param>
		/// <param name="pTableType">VIEW.</param>
		/// <returns>One U2View a view.</returns>
		public List<U2View> GetViews(U2Connection pCon, string pSchema, string pViewName, string pTableType)
		{
			List<U2View> lViews = new List<U2View>();
			foreach (U2Table lTable in new UDTable().GetTables(pCon, pSchema, pViewName, pTableType))
			{
				U2View lView = new U2View();
				CopyProperties(lTable, lView);
				lViews.Add(lView);
			}
			return lViews;
		}
	}
}
