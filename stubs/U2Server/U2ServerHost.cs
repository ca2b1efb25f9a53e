// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part listens, opens services and dispatches messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using U2.Data.Client.Unirpc;
using U2.Data.Client.UO;

namespace U2Server
{
	/// <summary>Answers one request: reads its arguments and writes the reply, return code first.</summary>
	internal delegate void U2Handler(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply);

	/// <summary>
	/// A service that a client opens by name: how a request names its function, and the handler of each function.
	/// </summary>
	internal sealed class U2Service
	{
		/// <summary>Reads the function code from a request.</summary>
		internal readonly Func<UniRPCPMessage, int> FunctionOf;
		/// <summary>The handlers by function code.</summary>
		internal readonly Dictionary<int, U2Handler> Handlers = new Dictionary<int, U2Handler>();

		internal U2Service(Func<UniRPCPMessage, int> pFunctionOf)
		{
			FunctionOf = pFunctionOf;
		}
	}

	/// <summary>
	/// The U2 server stand-in: listens on 127.0.0.1, and for each connection answers the opening
	/// exchange (request: B service name; reply: I 0, B server id, B release, or I error code),
	/// then each UniRPC message through the service's dispatch table.
	/// </summary>
	public sealed class U2ServerHost : IDisposable
	{
		/// <summary>The server id sent in the opening exchange.</summary>
		public const string SERVER_ID = "uvapi";
		/// <summary>The release sent in the opening exchange.</summary>
		public const string RELEASE = "11.3.1";

		private readonly TcpListener m_Listener;
		private readonly U2Store m_Store;
		internal readonly Dictionary<string, U2Service> Services = new Dictionary<string, U2Service>();

		private U2ServerHost(int pPort, string pDataFolder)
		{
			m_Store = new U2Store(pDataFolder);
			Services["defcs"] = UniObjectsService.Create();
			Services["uvserver"] = UciService.Create(false);
			Services["udserver"] = UciService.Create(true);
			m_Listener = new TcpListener(IPAddress.Loopback, pPort);
		}

		/// <summary>Starts a server on a port (0 picks a free one) over a data folder.</summary>
		public static U2ServerHost Start(int pPort, string pDataFolder)
		{
			U2ServerHost lHost = new U2ServerHost(pPort, pDataFolder);
			lHost.m_Listener.Start();
			new Thread(lHost.AcceptLoop) { IsBackground = true }.Start();
			return lHost;
		}

		/// <summary>The port it listens on.</summary>
		public int Port
		{
			get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
		}

		/// <summary>The store it serves.</summary>
		public U2Store Store
		{
			get { return m_Store; }
		}

		/// <summary>Stops listening.</summary>
		public void Dispose()
		{
			m_Listener.Stop();
		}

		private void AcceptLoop()
		{
			while (true)
			{
				TcpClient lClient;
				try
				{
					lClient = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				new Thread(() => Serve(lClient)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient pClient)
		{
			U2ServerSession lSession = null;
			using (pClient)
			{
				BinaryReader lReader = new BinaryReader(pClient.GetStream());
				BinaryWriter lWriter = new BinaryWriter(pClient.GetStream());
				UniRPCPMessage lRequest = new UniRPCPMessage();
				UniRPCPMessage lReply = new UniRPCPMessage();
				try
				{
					lRequest.Receive(lReader);
					string lServiceName = U2Store.Text(lRequest.ReadByteArray(0));
					if (!Services.TryGetValue(lServiceName, out U2Service lService))
					{
						lReply.WriteInteger(0, UniObjectsTokens.SERVICE_NOT_FOUND);
						lReply.Send(lWriter, lRequest.ReadEncryptionMask());
						return;
					}
					lReply.WriteInteger(0, 0);
					lReply.WriteByteArray(1, U2Store.Bytes(SERVER_ID));
					lReply.WriteByteArray(2, U2Store.Bytes(RELEASE));
					lReply.Send(lWriter, lRequest.ReadEncryptionMask());
					lSession = new U2ServerSession(m_Store);
					while (true)
					{
						lRequest.Receive(lReader);
						try
						{
							if (lService.Handlers.TryGetValue(lService.FunctionOf(lRequest), out U2Handler lHandler))
							{
								lHandler(lSession, lRequest, lReply);
							}
							else
							{
								lReply.WriteInteger(0, UniObjectsTokens.E_UV_UNSUPPORTED);
							}
						}
						catch (UniRPCPacketException)
						{
							lReply.WriteInteger(0, UniObjectsTokens.E_WRONG_NUMBER_ARGUMENTS);
						}
						lReply.Send(lWriter, lRequest.ReadEncryptionMask());
					}
				}
				catch (Exception)
				{
					// the client closed the connection
				}
				finally
				{
					lSession?.Close();
				}
			}
		}
	}
}
