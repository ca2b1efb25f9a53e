using System.Linq;
using System.Net.Sockets;
using U2.Data.Client.Common;

namespace U2.Data.Client.NativeAccess
{
    /// <summary>
    ///  Abstract base class for the NativeProvider Factory class.
    /// </summary>
    public abstract class NativeProviderFactory
    {
        /// <summary>
        /// To get the NativeProvider object from the Factory class. Abstract method which should be implemented in concrete classes.
        /// </summary>
        internal abstract NativeProvider GetNativeProvider(U2Command pCmd);
    }
}
