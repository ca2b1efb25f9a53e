/*
 * Presents a dashboard JSON object's property list to DevExpress JSON serialization through
 * IJSONCustomObject, reading names and values by index.
 */
using System.Collections.Generic;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardAspNetCore.Native
{
    public class UrlContainerAdapter : IJSONCustomObject
    {
        readonly List<JSONPropertyInfo> jsonPropertyInfo;
        public UrlContainerAdapter(IDashboardJsonObject jsonObject)
        {
            // Only the list reference is stored, so later changes to that same list show up here.
            jsonPropertyInfo = jsonObject.JsonPropertyInfo;
        }
        int IJSONCustomObject.PropertiesCount
        {
            get { return jsonPropertyInfo.Count; }
        }
        string IJSONCustomObject.GetPropertyName(int index)
        {
            return jsonPropertyInfo[index].Name;
        }
        object IJSONCustomObject.GetPropertyValue(int index)
        {
            // The getter runs on each call, so a value is read when asked for, not at
            // construction; an index out of range throws from the List indexer.
            return jsonPropertyInfo[index].Getter();
        }
    }
}
