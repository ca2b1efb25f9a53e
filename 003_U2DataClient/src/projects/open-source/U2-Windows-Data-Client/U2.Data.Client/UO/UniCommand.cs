using System;
using System.Threading;
using U2.Data.Client.Common;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Unirpc;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// The state of a session's command, as UniNLSMap and UniNLSLocale name it: 1 and 2 mean a command
	/// is still waiting for its reply, so no other call may be made.
	/// </summary>
	public enum UniCommandStatus
	{
		EXECUTED = 1,
		SUBROUTINE_EXECUTED = 2
	}

	/// <summary>
	/// Runs a TCL command on the server. Execute sends Command (function 12) and Reply sends a reply to a
	/// command that asks for input (function 13); both read back I code, I status, B response, where a
	/// status other than 0 means the command waits for a reply.
	/// </summary>
	public sealed class UniCommand : U2Root
	{
		/// <summary>The command states as UniSession names them.</summary>
		public enum enumCommandErrorCode
		{
			RPCINITIATED = 1,
			DATARECEIVING = 2
		}

		/// <summary>The command states as UniSequentialFile names them.</summary>
		public enum CommandState
		{
			ClosedReader = 1,
			Executing = 2
		}

		private const int m_EXECUTE = 12;
		private const int m_REPLY = 13;
		private readonly UniSession m_Session;
		private string m_Command = string.Empty;
		private string m_Response = string.Empty;
		private int m_CommandStatus;

		internal UniCommand(UniSession pSession)
		{
			m_Session = pSession;
		}

		/// <summary>
		/// Gets or sets the command to execute.
		/// </summary>
		public string Command
		{
			get { return m_Command; }
			set { m_Command = value; }
		}

		/// <summary>
		/// Gets the output of the last Execute or Reply.
		/// </summary>
		public string Response
		{
			get { return m_Response; }
		}

		/// <summary>
		/// Gets the command's status: 0 when it has completed, otherwise it waits for a Reply.
		/// </summary>
		public int CommandStatus
		{
			get { return m_CommandStatus; }
		}

		/// <summary>
		/// Executes Command on the server.
		/// </summary>
		public void Execute()
		{
			Send(m_EXECUTE, m_Command);
		}

		/// <summary>
		/// Sends a reply to a command that waits for input.
		/// </summary>
		public void Reply(string aReply)
		{
			Send(m_REPLY, aReply);
		}

		private void Send(int pFunction, string pText)
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniCommand::Send " + pFunction + " " + pText);
				UniRPCPMessage lOutMsg = null;
				try
				{
					UniRPCPacket lInPacket = m_Session.UniRPCConnection.InPacket;
					UniRPCPacket lOutPacket = m_Session.UniRPCConnection.OutPacket;
					lOutMsg = lOutPacket.UniRPCPMessage;
					Monitor.Enter(lOutMsg);
					lOutMsg.WriteInteger(0, pFunction);
					lOutMsg.WriteByteArray(1, UniCodeStringToByteArray(pText, m_Session.UOEncoding));
					m_Session.UniRPCConnection.Call();
					int lReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0);
					if (lReturnCode != 0)
					{
						m_CommandStatus = 0;
						UniCommandException e1 = new UniCommandException(UniErrorMessage.GetErrorMessage(lReturnCode, pText));
						UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, e1.Message);
						throw e1;
					}
					m_CommandStatus = lInPacket.UniRPCPMessage.ReadInteger(1);
					m_Response = ByteArrayToUniCodeString(lInPacket.UniRPCPMessage.ReadByteArray(2), m_Session.UOEncoding);
				}
				catch (UniRPCConnectionException rpcE)
				{
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, rpcE.Message);
					m_Session.IsRPCError = true;
					throw new UniCommandException(rpcE.Message);
				}
				finally
				{
					Monitor.Exit(lOutMsg);
				}
				UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniCommand::Send");
			}
		}
	}

	/// <summary>
	/// The UniCommandException is thrown when a command cannot be executed.
	/// </summary>
	public sealed class UniCommandException : ApplicationException
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public UniCommandException(string aMessage) : base(aMessage)
		{
		}
	}
}
