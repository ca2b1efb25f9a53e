/*
 * Gives each traced context step its own integer, running from 1400 to 1412: first the API group
 * for U2Context, then the FNC group for its internal context.
 */
namespace U2.Data.Client
{
	/// <summary>
	/// The trace function ids of U2Context and its internal context.
	/// </summary>
	internal static class U2TF
	{
		internal const int U2TF_API_U2CONTEXT_SETUPINTERNALCONTEXT = 1400;
		internal const int U2TF_API_U2CONTEXT_NEEDGCONEXIT = 1401;
		internal const int U2TF_API_U2CONTEXT_FORCEGCONEXIT = 1402;
		internal const int U2TF_API_U2CONTEXT_GETCOMMAND = 1403;
		internal const int U2TF_API_U2CONTEXT_CLEARMANAGEDINTERNALCONTEXT = 1404;
		internal const int U2TF_API_U2CONTEXT_CLEARNATIVEINTERNALCONTEXT = 1405;
		internal const int U2TF_API_U2CONTEXT_DESTROYINTERNALCONTEXT = 1406;
		/// <summary>
		/// The FNC ids carry on from the API ids without a gap, so all thirteen values differ; a
		/// new entry needs a number not used here.
		/// </summary>
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_INIT = 1407;
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_CLEAR = 1408;
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_CLOSE = 1409;
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_GETCOMMAND = 1410;
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_ADDRESULT = 1411;
		internal const int U2TF_FNC_U2CONTEXTINTERNAL_DELRESULT = 1412;
	}
}
