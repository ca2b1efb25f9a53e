#region

using U2.Data.Client.Common;

#endregion

namespace U2.Data.Client.NativeAccess.Unidata
{
    /**
 * This class is to create Native Unidata Provider.
 */
    internal class UD_NativeProviderFactory : NativeProviderFactory
    {
        internal override NativeProvider GetNativeProvider(U2Command pCmd)
        {
            return new UD_NativeProvider(pCmd);
        }
    }
}
