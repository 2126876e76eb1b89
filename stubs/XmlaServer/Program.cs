// Stand-in for an OLAP server's XMLA endpoint: starts XmlaStandIn on the loopback port given on
// the command line and serves until Enter is pressed.
using System;

namespace XmlaServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
			using (var server = new XmlaStandIn(port))
			{
				server.Start();
				Console.WriteLine("XMLA stand-in listening on " + server.Address);
				Console.WriteLine("Press Enter to stop.");
				Console.ReadLine();
			}
		}
	}
}
