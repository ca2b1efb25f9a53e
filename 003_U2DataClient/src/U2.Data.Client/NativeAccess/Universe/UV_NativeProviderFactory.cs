/*
 * Overrides the factory hook so each call returns a new UV_NativeProvider built from the given
 * command.
 */
namespace U2.Data.Client.NativeAccess.Universe
{
    internal sealed class UV_NativeProviderFactory : NativeProviderFactory
    {
        internal override NativeProvider GetNativeProvider(U2Command pCmd)
        {
            return new UV_NativeProvider(pCmd);
        }
    }
}
