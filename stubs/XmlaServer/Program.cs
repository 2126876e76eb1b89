// Stand-in for an OLAP server's XMLA endpoint: starts XmlaStandIn on the loopback port given on
// the command line and serves until the process is stopped.
using System;
using System.Threading;

namespace XmlaServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("usage: XmlaServer <port>");
				return;
			}
			int port = int.Parse(args[0]);
			using (var server = new XmlaStandIn(port))
			{
				server.Start();
				Console.WriteLine("XMLA stand-in listening on " + server.Address);
				Console.WriteLine("Stop it with Ctrl+C.");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
