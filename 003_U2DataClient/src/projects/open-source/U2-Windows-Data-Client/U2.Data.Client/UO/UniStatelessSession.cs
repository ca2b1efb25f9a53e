using System.Text;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// A session that is never connected: it gives UniDynArray its marks and encoding
	/// (Latin-1 unless another is given) where no server is at hand.
	/// </summary>
	public class UniStatelessSession : UniSession
	{
		/// <summary>
		/// Creates a session with the default marks and the Latin-1 encoding.
		/// </summary>
		public UniStatelessSession() : this(null, null)
		{
		}

		/// <summary>
		/// Creates a session with the default marks and the encoding given (Latin-1 when null).
		/// </summary>
		public UniStatelessSession(string nlsMapName, Encoding uoEncoding) : base("servertype=UNIVERSE" + (string.IsNullOrEmpty(nlsMapName) ? "" : ";nlsmapname=" + nlsMapName))
		{
			UOEncoding = uoEncoding ?? Encoding.Latin1;
		}
	}
}
