// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends: this part is the state of one client connection.
using System.Collections.Generic;

namespace U2Server
{
	/// <summary>A file that a session opened.</summary>
	internal sealed class U2OpenFile
	{
		/// <summary>The file's folder in the store.</summary>
		internal string Path;
		/// <summary>The folder of the file's dictionary (the file itself when it is one), or null.</summary>
		internal string DictPath;
	}

	/// <summary>The state of one connection: its login, open files and select lists.</summary>
	internal sealed partial class U2ServerSession
	{
		/// <summary>The store served.</summary>
		internal readonly U2Store Store;
		/// <summary>The account logged in to, or null before login.</summary>
		internal string Account;
		/// <summary>The open files by handle.</summary>
		internal readonly Dictionary<int, U2OpenFile> Files = new Dictionary<int, U2OpenFile>();
		/// <summary>The next file handle.</summary>
		internal int NextHandle = 1;
		/// <summary>Select lists 0 to 10: the ids not read yet.</summary>
		internal readonly Queue<string>[] SelectLists = new Queue<string>[11];

		internal U2ServerSession(U2Store pStore)
		{
			Store = pStore;
			for (int i = 0; i < SelectLists.Length; i++)
			{
				SelectLists[i] = new Queue<string>();
			}
		}

		/// <summary>Releases the session's locks when the connection ends.</summary>
		internal void Close()
		{
			Store.Release("", this);
			CloseSequentialFiles();
			CloseSql();
		}
	}
}
