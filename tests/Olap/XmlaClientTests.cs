/*
 * Tests the XMLA client layer against the fixture's server: container composition by constructor,
 * the SOAP envelopes the message builder writes, and typed web client requests, including
 * overlapping ones, faults and mismatched replies. Each request uses a new connection and client
 * and waits through the fixture's Await.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Xmla;
using Xunit;
using S2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace Tests.Olap
{
	public class XmlaClientTests : IClassFixture<StandInFixture>
	{
		/// <summary>
		/// Namespaces of the SOAP envelope and of XMLA methods, used to pick elements out of built
		/// messages.
		/// </summary>
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace Xmla = "urn:schemas-microsoft-com:xml-analysis";
		private readonly Uri _address;

		public XmlaClientTests(StandInFixture fixture)
		{
			_address = fixture.Server.Address;
		}

		[Fact]
		public void CompositionResolvesByConstructor()
		{
			// The container Instance is shared across tests, so the registration happens only if
			// it is not already there.
			if (!OlapContainer<IDataProvider>.Instance.IsRegistered(typeof(XmlaConnectionSettings)))
			{
				var composition = new OlapComposition();
				// Each part names the type its constructor takes. The provider is built from a
				// connection and the connection from settings, so resolving settings builds the
				// connection first.
				composition.AddOlapPart<XmlaDataProvider>(typeof(IOlapConnection));
				composition.AddOlapPart<XmlaConnection>(typeof(IConnectionSettings));
				OlapContainer<IDataProvider>.Instance.Register(typeof(XmlaConnectionSettings), composition);
			}
			var settings = StandInFixture.Settings(_address);

			var provider = (XmlaDataProvider)OlapContainer<IDataProvider>.Instance.Resolve(settings);

			Assert.Same(settings, provider.ConnectionSettings);
			// A key type with no registration throws ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => OlapContainer<IDataProvider>.Instance.Resolve(_address));
			Assert.Throws<ArgumentException>(() => new OlapComposition().AddOlapPart<XmlaConnection>(typeof(Uri)));
			// An empty composition resolves to null rather than throwing.
			Assert.Null(new OlapComposition().ResolveOlapPart<IDataProvider>(settings));
		}

		[Fact]
		public void MessagesForDiscoverAndExecute()
		{
			var discover = new XmlaSoapMethodDiscover("MDSCHEMA_CUBES");
			discover.Restrictions.Add("CATALOG_NAME", "SalesDB");
			discover.Properties.Add("Catalog", "SalesDB");
			// The built string is parsed back into XML, so the checks are on structure rather than
			// text layout.
			var envelope = XElement.Parse(new XmlaSoapMessageBuilder { XmlaMethod = discover }.Build());

			var method = envelope.Element(Soap + "Body").Element(Xmla + "Discover");
			Assert.NotNull(envelope.Element(Soap + "Header"));
			// Discover's children come in the order RequestType, Restrictions, Properties. A
			// header element is written even without a session.
			Assert.Equal(new[] { "RequestType", "Restrictions", "Properties" }, method.Elements().Select(e => e.Name.LocalName));
			Assert.Equal("MDSCHEMA_CUBES", method.Element(Xmla + "RequestType").Value);
			Assert.Equal("SalesDB", method.Descendants(Xmla + "CATALOG_NAME").Single().Value);
			Assert.Equal("SalesDB", method.Descendants(Xmla + "Catalog").Single().Value);

			var execute = new XmlaSoapMethodExecute("SELECT {[Measures].[Amount]} ON COLUMNS FROM [Sales]");
			method = XElement.Parse(new XmlaSoapMessageBuilder { XmlaMethod = execute }.Build()).Element(Soap + "Body").Element(Xmla + "Execute");
			// The statement text passes unchanged into Command/Statement.
			Assert.Equal(execute.Statement, method.Element(Xmla + "Command").Element(Xmla + "Statement").Value);
		}

		[Fact]
		public void SessionHeaderNeedsASessionId()
		{
			var discover = new XmlaSoapMethodDiscover("DBSCHEMA_CATALOGS") { HeaderType = XmlaSoapMessageHeader.Session };
			// A session header with no SessionId fails when Build runs, not when the method is
			// created.
			Assert.Throws<InvalidOperationException>(() => new XmlaSoapMessageBuilder { XmlaMethod = discover }.Build());

			discover = new XmlaSoapMethodDiscover("DBSCHEMA_CATALOGS") { HeaderType = XmlaSoapMessageHeader.Session, SessionId = "s1" };
			var header = XElement.Parse(new XmlaSoapMessageBuilder { XmlaMethod = discover }.Build()).Element(Soap + "Header").Element(Xmla + "Session");
			Assert.Equal("s1", (string)header.Attribute("SessionId"));
		}

		private RequestCompletedEventArgs<T> Request<T>(IXmlaSoapMethod method) where T : class, IXmlaMethodResult
		{
			var client = new XmlaConnection(StandInFixture.Settings(_address)).GetXmlaSoapWebClient<T>();
			return StandInFixture.Await<RequestCompletedEventArgs<T>>(t =>
			{
				client.RequestCompleted += (s, a) => t.TrySetResult(a);
				// "state" travels with the request and comes back as UserState.
				client.RequestAsync(method, "state");
			});
		}

		[Fact]
		public void RequestGivesTheTypedResult()
		{
			var e = Request<DiscoverResponseResult>(new XmlaSoapMethodDiscover("DBSCHEMA_CATALOGS"));
			Assert.Equal("state", e.UserState);
			Assert.Equal("root", e.Result.Return.Name.LocalName);
			Assert.Equal("SalesDB", e.Result.Return.Descendants().Single(x => x.Name.LocalName == "CATALOG_NAME").Value);
		}

		[Fact]
		public void OverlappingRequestsOnOneClientEachComplete()
		{
			var client = new XmlaConnection(StandInFixture.Settings(_address)).GetXmlaSoapWebClient<DiscoverResponseResult>();
			// A concurrent queue is used because the completions may be raised on different
			// threads.
			var states = new System.Collections.Concurrent.ConcurrentQueue<object>();
			StandInFixture.Await<bool>(t =>
			{
				client.RequestCompleted += (s, a) =>
				{
					// An error is queued in place of the state, so a failed request shows up in
					// the assertion.
					states.Enqueue(a.Error == null ? a.UserState : a.Error);
					if (states.Count == 2)
						t.TrySetResult(true);
				};
				client.RequestAsync(new XmlaSoapMethodDiscover("DBSCHEMA_CATALOGS"), "first");
				client.RequestAsync(new XmlaSoapMethodDiscover("MDSCHEMA_CUBES"), "second");
			});
			// Sorted, because the two completions can arrive in either order.
			Assert.Equal(new object[] { "first", "second" }, states.OrderBy(s => s.ToString()));
		}

		[Fact]
		public void RequestReportsFaultsAndUnexpectedReplies()
		{
			var fault = Request<DiscoverResponseResult>(new XmlaSoapMethodDiscover("MDSCHEMA_NOTHING"));
			// An unknown request type comes back as a SOAP fault, surfaced as a FaultException
			// carrying the XMLA fault.
			Assert.IsType<FaultException<XmlaSoapFault>>(fault.Error);

			// A Discover reply read as an Execute result has no ExecuteResponse element.
			var unexpected = Request<ExecuteResponseResult>(new XmlaSoapMethodDiscover("DBSCHEMA_CATALOGS"));
			// The mismatch is reported through Error on the completed event, not thrown.
			Assert.NotNull(unexpected.Error);
		}

		[Fact]
		public void UniqueNameIndexerGivesNullWhenAbsent()
		{
			var members = new OlapElementCollection<IMember>(new System.Collections.Generic.List<IMember>
			{
				new S2008.Member("A", "[H].[A]", "A", null, null, 0, null, 0, false, false, false)
			});
			Assert.Equal("A", members["[H].[A]"].Name);
			// Lookup is by unique name, and an absent name yields null.
			Assert.Null(members["[H].[B]"]);
		}
	}
}
