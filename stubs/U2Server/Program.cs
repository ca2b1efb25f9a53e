// Stand-in for a U2 (UniVerse/UniData) database server, written from the calls that the
// UniObjects client in 003 sends. Not the maker's server: a plain program that lets the project's
// client code run. Start: dotnet run --project stubs/U2Server -- --port 31438 --data <folder>
using System;
using System.Threading;

namespace U2Server
{
	/// <summary>Starts the stand-in from the command line.</summary>
	public static class Program
	{
		/// <summary>Settings: --port (default 31438), --data (default ./u2data).</summary>
		public static void Main(string[] args)
		{
			int lPort = 31438;
			string lData = "u2data";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
				{
					lPort = int.Parse(args[i + 1]);
				}
				else if (args[i] == "--data")
				{
					lData = args[i + 1];
				}
			}
			using (U2ServerHost lHost = U2ServerHost.Start(lPort, lData))
			{
				Console.WriteLine("U2 server stand-in listening on 127.0.0.1:" + lHost.Port + ", data in " + lHost.Store.Root);
				using (ManualResetEventSlim lStop = new ManualResetEventSlim())
				{
					Console.CancelKeyPress += (s, e) => { e.Cancel = true; lStop.Set(); };
					AppDomain.CurrentDomain.ProcessExit += (s, e) => lStop.Set();
					lStop.Wait();
				}
			}
		}
	}
}
