// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part is sequential file access to the records of a directory file.
using System;
using System.Collections.Generic;
using System.IO;
using U2.Data.Client.Unirpc;
using U2.Data.Client.UO;

namespace U2Server
{
	/// <summary>The sequential files a connection has open.</summary>
	internal sealed partial class U2ServerSession
	{
		/// <summary>The open sequential files by handle.</summary>
		internal readonly Dictionary<int, FileStream> SequentialFiles = new Dictionary<int, FileStream>();

		/// <summary>Closes the sequential files left open.</summary>
		internal void CloseSequentialFiles()
		{
			foreach (FileStream lStream in SequentialFiles.Values)
			{
				lStream.Dispose();
			}
			SequentialFiles.Clear();
		}
	}

	/// <summary>
	/// Sequential files: a record of a file of the account, read and written as a stream of bytes. Each reply
	/// starts with a return code; reads then give a status of 0 when they read something and 1 at the end of the file.
	/// </summary>
	internal static class UniObjectsSequentialFiles
	{
		/// <summary>Adds the handlers to the service's dispatch table.</summary>
		internal static void Register(Dictionary<int, U2Handler> h)
		{
			h[35] = Open;
			h[6] = OnStream((s, f, q, r) => { f.Dispose(); s.SequentialFiles.Remove(q.ReadInteger(1)); r.WriteInteger(0, 0); });
			h[38] = OnStream((s, f, q, r) =>
			{
				byte[] lBlock = new byte[Math.Max(0, q.ReadInteger(2))];
				Read(r, lBlock[..f.Read(lBlock, 0, lBlock.Length)]);
			});
			h[41] = OnStream((s, f, q, r) => Read(r, ReadLine(f)));
			h[62] = OnStream((s, f, q, r) => Written(r, f, q.ReadByteArray(2)));
			h[64] = OnStream((s, f, q, r) => Written(r, f, [.. q.ReadByteArray(2), (byte)'\n']));
			h[60] = OnStream((s, f, q, r) => { f.SetLength(f.Position); r.WriteInteger(0, 0); });
			h[47] = OnStream(Seek);
			h[55] = OnStream((s, f, q, r) => r.WriteInteger(0, 0));
		}

		/// <summary>Wraps a handler whose argument 1 is a sequential file handle: a handle not open gets E_EINVAL.</summary>
		private static U2Handler OnStream(Action<U2ServerSession, FileStream, UniRPCPMessage, UniRPCPMessage> pHandler)
		{
			return (s, q, r) =>
			{
				if (s.SequentialFiles.TryGetValue(q.ReadInteger(1), out FileStream lStream))
				{
					pHandler(s, lStream, q, r);
				}
				else
				{
					r.WriteInteger(0, UniObjectsTokens.E_EINVAL);
				}
			};
		}

		/// <summary>
		/// 35 (B file, B record, I create): I code, I status, I handle, positioned at the start. A missing record is
		/// created when create is 1; otherwise it, like a missing file, gets E_ENOENT.
		/// </summary>
		private static void Open(U2ServerSession pSession, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			string lFile = pSession.Store.FilePath(pSession.Account, U2Store.Text(pRequest.ReadByteArray(1)), false);
			string lPath = lFile == null ? null : pSession.Store.RecordPath(lFile, U2Store.Text(pRequest.ReadByteArray(2)));
			if (lPath == null || (!File.Exists(lPath) && pRequest.ReadInteger(3) != 1))
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_ENOENT);
				return;
			}
			int lHandle = pSession.NextHandle++;
			pSession.SequentialFiles[lHandle] = new FileStream(lPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, 0);
			pReply.WriteInteger(2, lHandle);
		}

		/// <summary>The bytes up to the next newline, which is passed over; empty at the end of the file.</summary>
		private static byte[] ReadLine(FileStream pStream)
		{
			List<byte> lLine = new List<byte>();
			int lByte;
			while ((lByte = pStream.ReadByte()) >= 0 && lByte != '\n')
			{
				lLine.Add((byte)lByte);
			}
			return lByte < 0 && lLine.Count == 0 ? null : lLine.ToArray();
		}

		/// <summary>Replies I 0, I status (1 when nothing was read), B data.</summary>
		private static void Read(UniRPCPMessage pReply, byte[] pData)
		{
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, pData == null || pData.Length == 0 ? 1 : 0);
			pReply.WriteByteArray(2, pData ?? new byte[0]);
		}

		private static void Written(UniRPCPMessage pReply, FileStream pStream, byte[] pData)
		{
			pStream.Write(pData, 0, pData.Length);
			pStream.Flush();
			pReply.WriteInteger(0, 0);
			pReply.WriteInteger(1, 0);
		}

		/// <summary>47 (I handle, I offset, I 0 start / 1 current / 2 end): I code; a position before the start gets E_SEEK_FAILED.</summary>
		private static void Seek(U2ServerSession pSession, FileStream pStream, UniRPCPMessage pRequest, UniRPCPMessage pReply)
		{
			int lFrom = pRequest.ReadInteger(3);
			long lPosition = pRequest.ReadInteger(2) + (lFrom == 1 ? pStream.Position : lFrom == 2 ? pStream.Length : 0);
			if (lPosition < 0)
			{
				pReply.WriteInteger(0, UniObjectsTokens.E_SEEK_FAILED);
				return;
			}
			pStream.Position = lPosition;
			pReply.WriteInteger(0, 0);
		}
	}
}
