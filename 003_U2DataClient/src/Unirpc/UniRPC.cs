using U2.Data.Client.U2Abstract;

/// <summary> UniRPCSession definition
/// 
/// </summary>
namespace U2.Data.Client.Unirpc
{
	
	
	/// <summary> The UniRPCSession class is contains the methods for a RPC.
	/// You may invoke the CreateUniRPC() method from a UniRPCSession object
	/// to create its UniRPC object. Please see the example given below.
	/// <p>for example:
	/// <br> UniRPC rpc = UniRPCSession.CreateUniRPC();
	/// </p>
	/// 
	/// </summary>
	internal class UniRPC : U2Root
	{
		
		// Version information
		protected const int m_UNIRPC_VERSION = 2;
		protected const int m_UNIRPC_VERSION_LOWEST = 1;
		private int m_CurrentVersion;
		
		/// <summary>
		/// 	Gets or sets the value of CurrentVersion.
		/// </summary>
		public int CurrentVersion
		{
			get
			{
				return m_CurrentVersion;
			}
			
			set
			{
				m_CurrentVersion = value;
			}
			
		}
		/// <summary>
		/// 	Gets the value of Version.
		/// </summary>
		public int Version
		{
			get
			{
				return m_UNIRPC_VERSION;
			}
			
		}

        /// <summary>
        /// Creates a UniRpc object.
        /// </summary>
        internal UniRPC()
		{
			// Protocol Version for connect socket
			m_CurrentVersion = 1;
		}

        ~UniRPC()
        {
        }

        /// <summary>
        /// Returns whether Compression is supported.
        /// </summary>
        /// <returns>
        /// Whether Compression is supported - always false.
        /// </returns>
        public bool IsCompressionSupported()
        {
            return false;
        }

        /// <summary>
        /// Returns whether Encryption is supported.
        /// </summary>
        /// <returns>
        /// Whether Encryption is supported.
        /// </returns>
        public bool IsEncryptionSupported()
        {
            // Encryption is supported for version 2 and above
            if (m_CurrentVersion > m_UNIRPC_VERSION_LOWEST)
                return true;
            else
                return false;
        }

    } //END UniRPC
}
