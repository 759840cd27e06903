// Runs the stand-in trading back end (see MQServer.cs) as a program:
//   MQServer <tcpPort> <httpPort> [dataDir] [usersFile]
// Without a users file the one user is demo / demo.
using System;
using System.Threading;

namespace MQServer
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: MQServer <tcpPort> <httpPort> [dataDir] [usersFile]");
				return 2;
			}
			MQServer server = new MQServer(args.Length > 2 ? args[2] : null);
			if (args.Length > 3)
			{
				server.LoadUsers(args[3]);
			}
			else
			{
				server.Users["demo"] = "demo";
			}
			server.Start(int.Parse(args[0]), int.Parse(args[1]));
			Console.WriteLine("MQServer: MQ on 127.0.0.1:" + server.Port + ", start URL http://127.0.0.1:" + server.HttpPort + "/start (Ctrl+C stops)");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
