// Stand-in for the game's web API server (a game's server, not rebuilt): the command line that starts WebServerStandIn.
using System;
using System.IO;
using System.Threading;

namespace WebServer
{
	static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/WebServer -- --port N [--data path/to/Resources/Documents] [--latest-version X.Y.Z]
		/// Each line typed into the console is a WebServerStandIn.Command.
		/// </summary>
		public static void Main(string[] args)
		{
			int port = 0;
			string dataDir = null, latestVersion = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[++i]);
				}
				else if (args[i] == "--data")
				{
					dataDir = args[++i];
				}
				else if (args[i] == "--latest-version")
				{
					latestVersion = args[++i];
				}
			}
			if (port <= 0)
			{
				port = WebServerStandIn.FreePort();
			}

			WebServerStandIn server = new WebServerStandIn(dataDir ?? FindDataDir()) { LatestVersion = latestVersion };
			server.Start(port);
			Console.WriteLine("WebServer listening on http://127.0.0.1:" + port + "/");
			for (string line; (line = Console.ReadLine()) != null;)
			{
				Console.WriteLine(server.Command(line));
			}
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// The first Resources/Documents found walking up from the working directory, then from the
		/// program's own directory.
		/// </summary>
		static string FindDataDir()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "Resources", "Documents");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Resources", "Documents");
		}
	}
}
