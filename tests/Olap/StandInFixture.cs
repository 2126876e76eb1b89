using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Infragistics.Olap;
using Infragistics.Olap.Xmla;
using Xunit;
using XmlaServer;
using S2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace Tests.Olap
{
	/// <summary>
	/// Starts the XMLA stand-in on a free loopback port for the tests of a class.
	/// </summary>
	public sealed class StandInFixture : IDisposable
	{
		public StandInFixture()
		{
			Server = new XmlaStandIn(FreePort());
			Server.Start();
		}

		public XmlaStandIn Server { get; private set; }

		public void Dispose()
		{
			Server.Dispose();
		}

		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static XmlaConnectionSettings Settings(Uri address)
		{
			return new XmlaConnectionSettings { ServerUri = address };
		}

		/// <summary>
		/// Runs start, which hands the completion source to an event handler, and waits for it.
		/// </summary>
		public static T Await<T>(Action<TaskCompletionSource<T>> start)
		{
			var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			start(completion);
			Assert.True(completion.Task.Wait(TimeSpan.FromSeconds(20)), "no completion");
			return completion.Task.Result;
		}

		/// <summary>
		/// Attaches a handler through subscribe, runs load and waits for the completed event.
		/// </summary>
		public static AsyncCompletedEventArgs Load(Action<EventHandler<AsyncCompletedEventArgs>> subscribe, Action load)
		{
			return Await<AsyncCompletedEventArgs>(t =>
			{
				subscribe((s, a) => t.TrySetResult(a));
				load();
			});
		}

		public static S2008.Cube LoadCube(XmlaDataProvider provider)
		{
			var e = Await<LoadCubesCompletedEventArgs>(t =>
			{
				provider.LoadCubesCompleted += (s, a) => t.TrySetResult(a);
				provider.LoadCubesAsync("SalesDB");
			});
			return (S2008.Cube)((S2008.OlapSchema)e.Result).Cubes.Single();
		}
	}
}
