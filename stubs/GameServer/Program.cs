// Stand-in game server: the console entry (`dotnet run --project stubs/GameServer -- --port 5080 [--seed path]`).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string seed = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
				else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--seed path/to/seed.json]");
					return 2;
				}
			}
			Server server = Server.Start(port, seed);
			Console.WriteLine("GameServer listening on " + server.Url + " (seed " + (seed ?? Server.DefaultSeedPath) + ")");
			ManualResetEvent done = new ManualResetEvent(false);
			// Ctrl-C (SIGINT) or SIGTERM stops it.
			PosixSignalRegistration sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
			PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
			done.WaitOne();
			server.Stop();
			sigint.Dispose();
			sigterm.Dispose();
			Console.WriteLine("GameServer stopped");
			return 0;
		}
	}
}
