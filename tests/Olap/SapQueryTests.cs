/*
 * Runs queries against the fixture's XMLA server through the SAP object graph and checks both the
 * MDX text the server receives and the results built from its replies. The constructor loads the
 * cube, then its dimensions and measures, then the first-level members of Product and Region. The
 * Level, Filter and Measure helpers read from what was loaded, so they only work after that order
 * has run. Queries are built with CreateQuery from area item lists and run either by Run or by a
 * data source build. Every wait goes through the fixture's Await, which fails after 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Infragistics.Olap;
using Infragistics.Olap.Data;
using Infragistics.Olap.Xmla;
using Infragistics.Olap.Xmla.Sap;
using Xunit;
using S2008 = Infragistics.Olap.Data.Xmla.SqlAnalysisServices2008;

namespace Tests.Olap
{
	/// <summary>
	/// The fixture gives one server to the whole class. xUnit builds a new instance for each test,
	/// so every test gets its own provider and cube.
	/// </summary>
	public class SapQueryTests : IClassFixture<StandInFixture>
	{
		private readonly StandInFixture _fixture;
		private readonly XmlaSapConnectionSettings _settings;
		private readonly XmlaDataProvider _provider;
		private readonly S2008.Cube _cube;

		/// <summary>
		/// Loads the cube with its dimensions, measures and the members of the first level below
		/// the top of each hierarchy.
		/// </summary>
		public SapQueryTests(StandInFixture fixture)
		{
			_fixture = fixture;
			_settings = new XmlaSapConnectionSettings { ServerUri = fixture.Server.Address };
			// Resolving by the SAP settings type yields the SAP graph. The cast depends on the
			// container returning an XmlaDataProvider, which SapSettingsResolveTheObjectGraph also
			// checks.
			_provider = (XmlaDataProvider)OlapContainer<IDataProvider>.Instance.Resolve(_settings);
			_cube = StandInFixture.LoadCube(_provider);
			// Dimensions load first because Level looks up dimensions, hierarchies and levels on
			// the cube that the member loads below rely on.
			Load(h => _provider.LoadDimensionsCompleted += h, () => _provider.LoadDimensionsAsync(_cube));
			Load(h => _provider.LoadMeasuresCompleted += h, () => _provider.LoadMeasuresAsync(_cube));
			// Depth 1 is the first level under the top. Filter(dimension) turns its members into
			// selected filter members, so queries list Bikes and Accessories, or North and South.
			Load(h => _provider.LoadMembersCompleted += h, () => _provider.LoadMembersAsync(_cube, Level("[Product]", 1)));
			Load(h => _provider.LoadMembersCompleted += h, () => _provider.LoadMembersAsync(_cube, Level("[Region]", 1)));
		}

		/// <summary>
		/// Wraps the fixture's Load and fails the test if the completed event carries an error.
		/// </summary>
		private static void Load(Action<EventHandler<AsyncCompletedEventArgs>> subscribe, Action load)
		{
			Assert.Null(StandInFixture.Load(subscribe, load).Error);
		}

		private S2008.Level Level(string dimension, int depth)
		{
			// Always takes the first hierarchy. Depth 0 is the top level, whose only member is All
			// once its members are loaded.
			return (S2008.Level)_cube.Dimensions[dimension].Hierarchies[0].Levels[depth];
		}

		private FilterViewModelBase Filter(string dimension, bool parentInFront, IEnumerable<IFilterMember> filterMembers)
		{
			var filter = new FilterViewModelBase(_provider, _cube, _cube.Dimensions[dimension].Hierarchies[0], parentInFront);
			filter.FilterMembers = filterMembers;
			return filter;
		}

		/// <summary>The members of the dimension's first level, all selected.</summary>
		private FilterViewModelBase Filter(string dimension)
		{
			// Every member is marked selected, so the set becomes a plain member list with no
			// Except.
			return Filter(dimension, true, Level(dimension, 1).Members.Select(m => (IFilterMember)new FilterMember(m, true, false, null)).ToList());
		}

		private IAreaItemViewModel Measure(int index)
		{
			// Index 0 is [Measures].[Amount] and index 1 is [Measures].[Quantity] on this cube. No
			// view model is attached.
			return new BaseMeasureViewModel(null, _provider, _cube, _cube.Measures[index]);
		}

		private static List<IAreaItemViewModel> Items(params IAreaItemViewModel[] items)
		{
			return items.ToList();
		}

		private IResult Run(IQuery query)
		{
			// A fresh command is resolved for each run on the provider's connection, so a handler
			// added here only sees this run's completion.
			var command = OlapContainer<XmlaSapCommand>.Instance.Resolve(_provider.Connection);
			var e = StandInFixture.Await<ExecuteCommandCompletedEventArgs>(t =>
			{
				command.ExecuteCommandCompleted += (s, a) => t.TrySetResult(a);
				command.ExecuteCommandAsync(query);
			});
			Assert.Null(e.Error);
			return e.Result;
		}

		private static string[] Values(IResult result)
		{
			// Cells are read in enumeration order. For the 2 by 2 result below, that gives "300",
			// "150", "30", "30".
			return result.Cells.Cast<ICell>().Select(c => c.Value).ToArray();
		}

		[Fact]
		public void SapSettingsResolveTheObjectGraph()
		{
			// Resolving the same settings through each container gives the SAP data source with
			// its provider and connection, a filter on the base hierarchy type, and a measure view
			// model tied to that data source. The settings instance passes through unchanged.
			var dataSource = Assert.IsType<XmlaSapDataSource>(OlapContainer<IOlapViewModel>.Instance.Resolve(_settings));
			var provider = Assert.IsType<XmlaDataProvider>(dataSource.DataProvider);
			Assert.IsType<XmlaSapConnection>(provider.Connection);
			Assert.Same(_settings, provider.ConnectionSettings);

			var filter = Assert.IsType<FilterViewModelBase>(OlapContainer<IFilterViewModel>.Instance.Resolve(_settings, _provider, _cube, false));
			Assert.Same(_cube, filter.Cube);
			Assert.IsType<Infragistics.Olap.Data.Base.Hierarchy>(filter.Hierarchy);

			var measure = Assert.IsType<BaseMeasureViewModel>(OlapContainer<IMeasureViewModel>.Instance.Resolve(_settings, dataSource, _provider, _cube));
			Assert.Same(dataSource, measure.ViewModel);
			Assert.IsType<Infragistics.Olap.Data.Base.Measure>(measure.Measure);
		}

		[Fact]
		public void CreateQueryPutsOneMeasureInTheSlicerAndSeveralInAMeasureSet()
		{
			// CreateQuery takes the filter area, rows, columns and measures in that order. With
			// one measure and no columns there is no column axis, and the measure goes to the
			// slicer.
			var one = XmlaDataProvider.CreateQuery(Items(), Items(Filter("[Product]")), Items(), Items(Measure(0)), _cube);
			Assert.Null(one.ColumnAxis);
			var rows = (IMemberSet)one.RowAxis.Sets.Single();
			// The single rows tuple lists both first-level Product members.
			Assert.Equal(2, rows.Tuples.Single().Members.Count);
			var slicer = (IMemberSet)one.SlicerAxis.Sets.Single();
			Assert.Equal("[Measures].[Amount]", slicer.Tuples.Single().Members.Single().UniqueName);

			var measures = new MeasureListViewModel(_cube.Measures.ToList());
			// A measure list in the columns area becomes a measure set on the column axis, and the
			// slicer is then left null.
			var several = XmlaDataProvider.CreateQuery(Items(), Items(Filter("[Product]")), Items(measures), Items(Measure(0), Measure(1)), _cube);
			Assert.Same(measures.Measures, ((IMeasureSet)several.ColumnAxis.Sets.Single()).Measures);
			Assert.Null(several.SlicerAxis);
		}

		[Fact]
		public void SapCommandRunsTheQueryAndTheResponseBecomesAResult()
		{
			var query = XmlaDataProvider.CreateQuery(Items(), Items(Filter("[Product]")), Items(Filter("[Region]")), Items(Measure(0)), _cube);
			var result = Run(query);

			// Region goes on columns, Product on rows and the measure in WHERE. Each member list
			// is wrapped in Hierarchize(AddCalculatedMembers(...)), with child cardinality and
			// parent name requested as properties.
			Assert.Equal("SELECT  NON EMPTY Hierarchize(AddCalculatedMembers({[Region].[Country].[North],[Region].[Country].[South]}))"
				+ " DIMENSION PROPERTIES CHILDREN_CARDINALITY,PARENT_UNIQUE_NAME ON COLUMNS , NON EMPTY "
				+ "Hierarchize(AddCalculatedMembers({[Product].[Category].[Bikes],[Product].[Category].[Accessories]}))"
				+ " DIMENSION PROPERTIES CHILDREN_CARDINALITY,PARENT_UNIQUE_NAME ON ROWS  FROM [Sales] WHERE {[Measures].[Amount]}",
				_fixture.Server.LastStatement);
			Assert.Equal(new[] { "North", "South" }, result.ColumnAxis.Tuples.Select(t => t.Members.Single().Caption));
			var accessories = result.RowAxis.Tuples[1].Members.Single();
			Assert.Equal("[Product].[Category].[Accessories]", accessories.UniqueName);
			// ChildCount is filled from the reply, so Accessories reports two children without
			// loading them.
			Assert.Equal(2, accessories.ChildCount);
			Assert.Equal(new[] { 2 }, ((Infragistics.Olap.Data.Base.ResultAxis)result.RowAxis).MaxDepthAxis);
			Assert.Equal(new[] { "300", "150", "30", "30" }, Values(result));
		}

		[Fact]
		public void MdxForSeveralSetsExceptMembersAndAMultiMemberSlicer()
		{
			// Two hierarchies in the rows area are joined with CrossJoin, giving 2 by 2 = 4 row
			// tuples.
			var crossJoin = Run(XmlaDataProvider.CreateQuery(Items(), Items(Filter("[Product]"), Filter("[Region]")), Items(), Items(Measure(0)), _cube));
			Assert.Contains(" NON EMPTY CrossJoin(Hierarchize(AddCalculatedMembers({[Product].[Category].[Bikes],[Product].[Category].[Accessories]})),"
				+ "Hierarchize(AddCalculatedMembers({[Region].[Country].[North],[Region].[Country].[South]}))) DIMENSION", _fixture.Server.LastStatement);
			Assert.Equal(4, crossJoin.RowAxis.Tuples.Count);
			Assert.Equal(new[] { "300", "150", "30", "30" }, Values(crossJoin));

			var all = Level("[Product]", 0);
			// The All level's members are loaded here, since the constructor loads only depth 1.
			Load(h => _provider.LoadMembersCompleted += h, () => _provider.LoadMembersAsync(_cube, all));
			// Only the first child, Bikes, is selected, so Accessories is the member the query
			// must leave out.
			var children = Level("[Product]", 1).Members.Select((m, i) => (IFilterMember)new FilterMember(m, i == 0, false, null)).ToList();
			// The All member, with an undetermined selection over those children, is drilled down
			// recursively, and the unselected child is removed with Except.
			var partly = Filter("[Product]", false, new[] { new FilterMember(all.Members.Single(), null, true, children) });
			Run(XmlaDataProvider.CreateQuery(Items(), Items(partly), Items(), Items(Measure(0)), _cube));
			Assert.Contains("Hierarchize(Hierarchize(Except(AddCalculatedMembers({DrilldownMember({[Product].[Category].[All]},"
				+ "{[Product].[Category].[All]},RECURSIVE)}),{[Product].[Category].[Accessories]})),POST)", _fixture.Server.LastStatement);

			// A filter-area hierarchy with two selected members becomes a calculated member
			// aggregating them. That member is placed in the WHERE tuple beside the measure.
			var sliced = Run(XmlaDataProvider.CreateQuery(Items(Filter("[Region]")), Items(Filter("[Product]")), Items(), Items(Measure(1)), _cube));
			Assert.StartsWith("WITH MEMBER [Region].[Country].[Set0_1] AS Aggregate({[Region].[Country].[North],[Region].[Country].[South]})SELECT",
				_fixture.Server.LastStatement);
			Assert.EndsWith(" WHERE ([Region].[Country].[Set0_1],{[Measures].[Quantity]})", _fixture.Server.LastStatement);
			// Quantity per product is 9 for Bikes and 15 for Accessories.
			Assert.Equal(new[] { "9", "15" }, Values(sliced));

			// A member set given as two one-member tuples is joined with + in the MDX instead of
			// being listed in one set.
			var tuples = Level("[Product]", 1).Members.Select(m => (ITuple)new S2008.Tuple(new OlapElementCollection<IMember>(new List<IMember> { m }))).ToList();
			var twoTuples = new S2008.QueryMemberSet(tuples.AsReadOnly(), new OlapElementCollection<IMember>(new List<IMember>()), true);
			// Built by hand with a single axis and null for the other two, without going through
			// CreateQuery.
			Run(new S2008.Query(new S2008.QueryAxis(new List<IQuerySet> { twoTuples }.AsReadOnly(), null), null, null, _cube));
			Assert.Contains("Hierarchize(AddCalculatedMembers({[Product].[Category].[Bikes]})+AddCalculatedMembers({[Product].[Category].[Accessories]}))",
				_fixture.Server.LastStatement);
		}

		/// <summary>
		/// Product on rows and Quantity as the only measure, with no columns or filters, so results
		/// are 9 and 15.
		/// </summary>
		private XmlaSapDataSource DataSource(XmlaDataProvider provider)
		{
			var dataSource = new XmlaSapDataSource(provider) { Cube = _cube };
			dataSource.Rows.Add(Filter("[Product]"));
			dataSource.Measures.Add(Measure(1));
			return dataSource;
		}

		/// <summary>Starts a build, runs started, and waits for the build's completion.</summary>
		private static ExecuteCommandCompletedEventArgs Build(XmlaSapDataSource dataSource, Action started)
		{
			// The handler is attached before the build starts so a fast completion is not missed.
			// started runs on the test thread while the build is pending.
			return StandInFixture.Await<ExecuteCommandCompletedEventArgs>(t =>
			{
				dataSource.BuildDataCompleted += (s, a) => t.TrySetResult(a);
				dataSource.BuildDataAsync();
				started();
			});
		}

		[Fact]
		public void SapDataSourceBuildsAResultWithNoColumnAxisOnItsWorker()
		{
			var e = Build(DataSource(_provider), () => { });
			Assert.Null(e.Error);
			Assert.Equal(new[] { "Bikes", "Accessories" }, e.Result.RowAxis.Tuples.Select(t => t.Members.Single().Caption));
			// Even with no columns the result carries a column axis holding one tuple.
			Assert.Single(e.Result.ColumnAxis.Tuples);
			Assert.Equal(new[] { "9", "15" }, Values(e.Result));
			// The first index is the row, so Cells[1, 0] is the Accessories cell.
			Assert.Equal("15", e.Result.Cells[1, 0].FormattedValue);
		}

		[Fact]
		public void CancelledBuildReportsCancellation()
		{
			// A server that takes the connection and never answers, so the cancel always comes first.
			var silent = new TcpListener(IPAddress.Loopback, 0);
			// Port 0 lets the system choose a free port. The listener's backlog accepts the TCP
			// connection even though nothing calls Accept, so the request hangs.
			silent.Start();
			try
			{
				var settings = new XmlaSapConnectionSettings { ServerUri = new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/xmla/") };
				var dataSource = DataSource((XmlaDataProvider)OlapContainer<IDataProvider>.Instance.Resolve(settings));
				var e = Build(dataSource, dataSource.CancelBuildData);
				// A cancelled build reports Cancelled with neither an error nor a result.
				Assert.True(e.Cancelled);
				Assert.Null(e.Error);
				Assert.Null(e.Result);
			}
			finally
			{
				silent.Stop();
			}
		}

		/// <summary>Posts the request's body to the stand-in and answers the request with its reply.</summary>
		private void Forward(HttpListenerContext context)
		{
			using (var client = new HttpClient())
			{
				// The body is posted unchanged. The reply's status and bytes are copied back, and
				// closing the response sends it.
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				var reply = client.PostAsync(_fixture.Server.Address, new StringContent(body, Encoding.UTF8, "text/xml")).Result;
				byte[] bytes = reply.Content.ReadAsByteArrayAsync().Result;
				context.Response.StatusCode = (int)reply.StatusCode;
				context.Response.ContentType = "text/xml";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		[Fact]
		public void BuildStartedRightAfterACancelledOneReturnsItsResult()
		{
			// A relay to the stand-in that answers the cancelled build's request only once the next
			// build's request has come, and that one a second later (past the data source's 300 ms
			// poll), so the late reply always falls into the next build's wait.
			var relay = new HttpListener();
			// FreePort releases the port before HttpListener claims it.
			var address = new Uri("http://127.0.0.1:" + StandInFixture.FreePort() + "/xmla/");
			relay.Prefixes.Add(address.AbsoluteUri);
			relay.Start();
			try
			{
				var dataSource = DataSource((XmlaDataProvider)OlapContainer<IDataProvider>.Instance.Resolve(new XmlaSapConnectionSettings { ServerUri = address }));
				HttpListenerContext first = null;
				// GetContext blocks until the first build's request reaches the relay. That
				// request stays unanswered while the build is cancelled.
				Assert.True(Build(dataSource, () => { first = relay.GetContext(); dataSource.CancelBuildData(); }).Cancelled);

				var e = Build(dataSource, () =>
				{
					var second = relay.GetContext();
					// The cancelled build's reply goes out first, and the second build's reply
					// follows after the pause.
					Forward(first);
					Thread.Sleep(1000);
					Forward(second);
				});
				// The second build must finish with its own values and must not be marked
				// cancelled by the earlier reply.
				Assert.False(e.Cancelled);
				Assert.Equal(new[] { "9", "15" }, Values(e.Result));
			}
			finally
			{
				relay.Close();
			}
		}

		[Fact]
		public void ChildrenOfAResultMemberLoad()
		{
			var all = Level("[Product]", 0);
			Load(h => _provider.LoadMembersCompleted += h, () => _provider.LoadMembersAsync(_cube, all));
			var rows = Filter("[Product]", true, new[] { new FilterMember(all.Members.Single(), true, false, null) });
			// The member is taken from the result's first row, not from the level.
			var member = Run(XmlaDataProvider.CreateQuery(Items(), Items(rows), Items(), Items(Measure(0)), _cube)).RowAxis.Tuples[0].Members[0];
			Assert.Equal("[Product].[Category].[All]", member.UniqueName);

			// Loading a result member fills its Members with its children.
			Load(h => _provider.LoadMembersCompleted += h, () => _provider.LoadMembersAsync(_cube, member));
			Assert.Equal(new[] { "Bikes", "Accessories" }, member.Members.Select(m => m.Caption));
		}
	}
}
