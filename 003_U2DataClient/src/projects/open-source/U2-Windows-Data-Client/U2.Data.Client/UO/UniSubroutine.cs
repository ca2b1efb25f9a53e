using System;
using System.Threading;
using U2.Data.Client.Common;
using U2.Data.Client.U2Abstract;
using U2.Data.Client.Unirpc;

namespace U2.Data.Client.UO
{
	/// <summary>
	/// Calls a cataloged subroutine on the server. Call sends function 15 with B name, I argument count and
	/// each argument as B, and reads back I code followed by each argument as the subroutine left it.
	/// </summary>
	public sealed class UniSubroutine : U2Root
	{
		private const int m_CALL = 15;
		private readonly UniSession m_Session;
		private readonly string m_Name;
		private readonly byte[][] m_Args;

		internal UniSubroutine(UniSession pSession, string pName, int pNumArgs)
		{
			m_Session = pSession;
			m_Name = pName;
			m_Args = new byte[pNumArgs][];
			ResetArgs();
		}

		/// <summary>
		/// Sets argument aIndex (0-based).
		/// </summary>
		public void SetArg(int aIndex, string aValue)
		{
			m_Args[aIndex] = UniCodeStringToByteArray(aValue, m_Session.UOEncoding);
		}

		/// <summary>
		/// Sets every argument back to empty.
		/// </summary>
		public void ResetArgs()
		{
			for (int i = 0; i < m_Args.Length; i++)
			{
				m_Args[i] = new byte[0];
			}
		}

		/// <summary>
		/// Gets argument aIndex (0-based) as a string.
		/// </summary>
		public string GetArg(int aIndex)
		{
			return ByteArrayToUniCodeString(m_Args[aIndex], m_Session.UOEncoding);
		}

		/// <summary>
		/// Gets argument aIndex (0-based) as a dynamic array.
		/// </summary>
		public UniDynArray GetArgDynArray(int aIndex)
		{
			return new UniDynArray(m_Session, m_Args[aIndex]);
		}

		/// <summary>
		/// Calls the subroutine with the arguments set, and keeps the arguments it returns.
		/// </summary>
		public void Call()
		{
			lock (this)
			{
				UniTrace.EnterIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSubroutine::Call " + m_Name);
				UniRPCPMessage lOutMsg = null;
				try
				{
					UniRPCPacket lInPacket = m_Session.UniRPCConnection.InPacket;
					UniRPCPacket lOutPacket = m_Session.UniRPCConnection.OutPacket;
					lOutMsg = lOutPacket.UniRPCPMessage;
					Monitor.Enter(lOutMsg);
					lOutMsg.WriteInteger(0, m_CALL);
					lOutMsg.WriteByteArray(1, UniCodeStringToByteArray(m_Name, m_Session.UOEncoding));
					lOutMsg.WriteInteger(2, m_Args.Length);
					for (int i = 0; i < m_Args.Length; i++)
					{
						lOutMsg.WriteByteArray(3 + i, m_Args[i]);
					}
					m_Session.UniRPCConnection.Call();
					int lReturnCode = lInPacket.UniRPCPMessage.ReadInteger(0);
					if (lReturnCode != 0)
					{
						UniSubroutineException e1 = new UniSubroutineException(UniErrorMessage.GetErrorMessage(lReturnCode, m_Name));
						UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, e1.Message);
						throw e1;
					}
					for (int i = 0; i < m_Args.Length; i++)
					{
						m_Args[i] = lInPacket.UniRPCPMessage.ReadByteArray(1 + i);
					}
				}
				catch (UniRPCConnectionException rpcE)
				{
					UniTrace.WriteLineIf(UniTrace.UniTraceSwitch.TraceError, rpcE.Message);
					m_Session.IsRPCError = true;
					throw new UniSubroutineException(rpcE.Message);
				}
				finally
				{
					Monitor.Exit(lOutMsg);
				}
				UniTrace.ExitIf(UniTrace.UniTraceSwitch.TraceInfo, "UniSubroutine::Call");
			}
		}
	}

	/// <summary>
	/// The UniSubroutineException is thrown when a subroutine cannot be called.
	/// </summary>
	public sealed class UniSubroutineException : ApplicationException
	{
		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public UniSubroutineException(string aMessage) : base(aMessage)
		{
		}
	}
}
