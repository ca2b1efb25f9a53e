namespace U2.Data.Client
{
	/// <summary>
	/// Ids of the API calls traced by name.
	/// </summary>
	internal static class APICALLS
	{
		/// <summary>
		/// These values are the ids under which the two converter calls are traced, so each must
		/// stay distinct.
		/// </summary>
		internal const int U2ParameterConverter_CanConvertTo = 2001;
		internal const int U2ParameterConverter_ConvertTo = 2002;
	}
}
