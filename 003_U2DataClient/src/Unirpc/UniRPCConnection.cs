using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using U2.Data.Client.Common;
using U2.Data.Client.UO;

namespace U2.Data.Client.Unirpc
{
	/// <summary>
	/// The TCP connection to a U2 server's UniRPC daemon. Connecting opens a service by name: the client
	/// sends one message (B service name) and the server answers (I 0, B server id, B release) or (I error code).
	/// Each call then sends OutPacket and reads the reply into InPacket.
	/// </summary>
	internal class UniRPCConnection : UniRPC
	{
		/// <summary>
		/// The U2 database a connection is made to.
		/// </summary>
		internal enum U2ServerType
		{
			UNIVERSE = 1,
			UNIDATA = 2
		}

		private readonly UniRPCPacket m_InPacket = new UniRPCPacket();
		private readonly UniRPCPacket m_OutPacket = new UniRPCPacket();
		private TcpClient m_Client;
		private NetworkStream m_NetworkStream;
		private SslStream m_SslStream;
		private bool m_Connected;
		private string m_Host = "localhost";
		private int m_Port = 31438;
		private string m_Service = "defcs";
		private string m_ServerId = string.Empty;
		private string m_ReleaseVersion = U2_All_Resource.UNKNOWN;
		private int m_TimeoutSeconds;
		private int m_TransportType = 1;
		private int m_HostType;
		private bool m_IsSecure;
		private bool m_IsPooling;
		private bool m_SslCheckCertificateRevocation;
		private bool m_SslIgnoreCertificateNameMismatch;
		private bool m_SslIgnoreIncompleteCertificateChain;
		private U2ServerType m_ServerType = U2ServerType.UNIVERSE;

		/// <summary>
		/// Creates the connection of a UniObjects session.
		/// </summary>
		internal UniRPCConnection(UniSession pSession)
		{
		}

		/// <summary>
		/// Creates the connection of a Ucinet connection: its service is the SQL server of its database type.
		/// </summary>
		internal UniRPCConnection(U2.Data.Client.Ucinet.UciConnection pUciConnection)
		{
			m_Service = pUciConnection.DatabaseType == U2DatabaseType.Unidata ? "udserver" : "uvserver";
		}

		/// <summary>Gets or sets whether closing keeps the socket for the next connect (it is always closed here).</summary>
		internal bool UseSameSocketOnClose { get; set; }

		/// <summary>Gets or sets the milliseconds to wait after closing.</summary>
		internal int SleepAfterClose { get; set; }

		/// <summary>Gets the packet that receives the server's reply.</summary>
		internal UniRPCPacket InPacket
		{
			get { return m_InPacket; }
		}

		/// <summary>Gets the packet that is sent by the next call.</summary>
		internal UniRPCPacket OutPacket
		{
			get { return m_OutPacket; }
		}

		/// <summary>Gets or sets whether the connection is open.</summary>
		internal bool Connected
		{
			get { return m_Connected; }
			set { m_Connected = value; }
		}

		/// <summary>Gets or sets the server's host name.</summary>
		internal string Host
		{
			get { return m_Host; }
			set { m_Host = value; }
		}

		/// <summary>Gets or sets the server's UniRPC port.</summary>
		internal int Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}

		/// <summary>Gets or sets the name of the service to open (defcs, uvcs, udcs ...).</summary>
		internal string Service
		{
			get { return m_Service; }
			set { m_Service = value; }
		}

		/// <summary>Gets the server id that the server sent when the service was opened.</summary>
		internal string ServerId
		{
			get { return m_ServerId; }
		}

		/// <summary>Gets the server release that the server sent when the service was opened.</summary>
		internal string ReleaseVersion
		{
			get { return m_ReleaseVersion; }
		}

		/// <summary>
		/// Gets or sets the timeout of connecting, sending and receiving, in seconds (0 waits for ever).
		/// </summary>
		internal int TimeoutSeconds
		{
			get { return m_TimeoutSeconds; }
			set
			{
				m_TimeoutSeconds = value;
				if (m_Client != null)
				{
					try
					{
						m_Client.ReceiveTimeout = value * 1000;
						m_Client.SendTimeout = value * 1000;
					}
					catch (Exception e)
					{
						throw new UniRPCConnectionException(e.Message, e);
					}
				}
			}
		}

		/// <summary>Gets or sets the transport type (1 is TCP).</summary>
		internal int TransportType
		{
			get { return m_TransportType; }
			set { m_TransportType = value; }
		}

		/// <summary>Gets or sets the host type the session read from the server.</summary>
		internal int HostType
		{
			get { return m_HostType; }
			set { m_HostType = value; }
		}

		/// <summary>Gets or sets whether the connection uses SSL.</summary>
		internal bool IsSecure
		{
			get { return m_IsSecure; }
			set { m_IsSecure = value; }
		}

		/// <summary>Gets or sets whether the connection belongs to a pool.</summary>
		internal bool IsPooling
		{
			get { return m_IsPooling; }
			set { m_IsPooling = value; }
		}

		/// <summary>Gets or sets whether SSL checks the certificate's revocation.</summary>
		internal bool SslCheckCertificateRevocation
		{
			get { return m_SslCheckCertificateRevocation; }
			set { m_SslCheckCertificateRevocation = value; }
		}

		/// <summary>Gets or sets whether SSL accepts a certificate whose name is not the host's.</summary>
		internal bool SslIgnoreCertificateNameMismatch
		{
			get { return m_SslIgnoreCertificateNameMismatch; }
			set { m_SslIgnoreCertificateNameMismatch = value; }
		}

		/// <summary>Gets or sets whether SSL accepts an incomplete certificate chain.</summary>
		internal bool SslIgnoreIncompleteCertificateChain
		{
			get { return m_SslIgnoreIncompleteCertificateChain; }
			set { m_SslIgnoreIncompleteCertificateChain = value; }
		}

		/// <summary>Gets or sets the U2 database type.</summary>
		internal U2ServerType ServerType
		{
			get { return m_ServerType; }
			set { m_ServerType = value; }
		}

		/// <summary>Gets the SSL protocol in use (None without SSL).</summary>
		internal SslProtocols UniSslProtocols
		{
			get { return m_SslStream != null ? m_SslStream.SslProtocol : SslProtocols.None; }
		}

		/// <summary>Returns whether the server supports connection pooling.</summary>
		internal bool IsCPSupported()
		{
			return m_ServerId.StartsWith("udapi") || m_ServerId.StartsWith("uvapi");
		}

		/// <summary>Connects without SSL and opens the service.</summary>
		internal void Connect()
		{
			ConnectInternal(0);
		}

		/// <summary>
		/// Connects without SSL and opens the service, sending the opening message with the encryption type given.
		/// </summary>
		internal void ConnectInternal(int pEncryptionType)
		{
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniRPCConnection::ConnectInternal " + m_Host + ":" + m_Port + " " + m_Service);
			OpenSocket();
			OpenService((byte)pEncryptionType);
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniRPCConnection::ConnectInternal");
		}

		/// <summary>
		/// Connects with SSL (presenting the client certificate, if any) and opens the service.
		/// </summary>
		internal void ConnectInternalSSL(int pEncryptionType, X509Certificate pClientCertificate)
		{
			UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniRPCConnection::ConnectInternalSSL " + m_Host + ":" + m_Port + " " + m_Service);
			OpenSocket();
			try
			{
				m_SslStream = new SslStream(m_NetworkStream, false, CheckServerCertificate);
				X509CertificateCollection lCertificates = new X509CertificateCollection();
				if (pClientCertificate != null)
				{
					lCertificates.Add(pClientCertificate);
				}
				m_SslStream.AuthenticateAsClient(m_Host, lCertificates, SslProtocols.None, m_SslCheckCertificateRevocation);
			}
			catch (Exception e)
			{
				Close();
				throw new UniRPCConnectionException("SSL connection to " + m_Host + ":" + m_Port + " failed: " + e.Message, e);
			}
			OpenService((byte)pEncryptionType);
			UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniRPCConnection::ConnectInternalSSL");
		}

		/// <summary>Sends OutPacket unencrypted and reads the reply into InPacket.</summary>
		internal void Call()
		{
			Call(0);
		}

		/// <summary>Sends OutPacket with an encryption type and reads the reply into InPacket.</summary>
		internal void Call(byte pEncryptionType)
		{
			if (!m_Connected)
			{
				throw new UniRPCConnectionException(UniRPCErrorMessage.GetErrorMessage(81002));
			}
			try
			{
				if (m_SslStream != null)
				{
					m_OutPacket.UniRPCPMessage.Send(m_SslStream, pEncryptionType);
					m_InPacket.UniRPCPMessage.Receive(m_SslStream);
				}
				else
				{
					m_OutPacket.UniRPCPMessage.Send(m_NetworkStream, pEncryptionType);
					m_InPacket.UniRPCPMessage.Receive(m_NetworkStream);
				}
			}
			catch (UniRPCPacketException e)
			{
				Close();
				throw new UniRPCConnectionException(e.Message, e);
			}
		}

		/// <summary>Closes the connection.</summary>
		internal void Close()
		{
			m_Connected = false;
			m_SslStream?.Dispose();
			m_Client?.Dispose();
			m_SslStream = null;
			m_NetworkStream = null;
			m_Client = null;
		}

		/// <summary>Closes the connection when the object is disposed.</summary>
		protected override void Dispose(bool disposing)
		{
			Close();
			base.Dispose(disposing);
		}

		private void OpenSocket()
		{
			Close();
			try
			{
				m_Client = new TcpClient();
				if (!m_Client.ConnectAsync(m_Host, m_Port).Wait(m_TimeoutSeconds > 0 ? m_TimeoutSeconds * 1000 : -1))
				{
					throw new TimeoutException("No answer in " + m_TimeoutSeconds + " s");
				}
				m_Client.NoDelay = true;
				TimeoutSeconds = m_TimeoutSeconds;
				m_NetworkStream = m_Client.GetStream();
			}
			catch (Exception e)
			{
				Close();
				Exception lCause = e is AggregateException ? e.InnerException : e;
				throw new UniRPCConnectionException("Cannot connect to " + m_Host + ":" + m_Port + ": " + lCause.Message, lCause);
			}
		}

		private void OpenService(byte pEncryptionType)
		{
			m_Connected = true;
			UniRPCPMessage lOutMessage = m_OutPacket.UniRPCPMessage;
			lOutMessage.WriteByteArray(0, Encoding.ASCII.GetBytes(m_Service));
			Call(pEncryptionType);
			int lReturnCode = m_InPacket.UniRPCPMessage.ReadInteger(0);
			if (lReturnCode != 0)
			{
				Close();
				throw new UniRPCConnectionException(UniErrorMessage.GetErrorMessage(lReturnCode, m_Service));
			}
			m_ServerId = Encoding.ASCII.GetString(m_InPacket.UniRPCPMessage.ReadByteArray(1));
			m_ReleaseVersion = Encoding.ASCII.GetString(m_InPacket.UniRPCPMessage.ReadByteArray(2));
		}

		private bool CheckServerCertificate(object pSender, X509Certificate pCertificate, X509Chain pChain, SslPolicyErrors pErrors)
		{
			if (m_SslIgnoreCertificateNameMismatch)
			{
				pErrors &= ~SslPolicyErrors.RemoteCertificateNameMismatch;
			}
			if (m_SslIgnoreIncompleteCertificateChain)
			{
				pErrors &= ~SslPolicyErrors.RemoteCertificateChainErrors;
			}
			return pErrors == SslPolicyErrors.None;
		}
	}
}
